/*
 * Describes one item taken from an opened parcel and formats it as a rich-text line for display.
 * ToString picks the format by Type. Characters show a name coloured by rarity followed by the job
 * name, and the currency types show a green amount followed by a sprite tag. Any other type gives
 * an empty string.
 */
using System;

[Serializable]
public class ParcelOpenedModel {
  public ParcelOpenedModelType Type;
  public string CharacterId;
  public bool FirstOpenCharacter;
  public string Description;
  public ActorRarity Rarity;
  public int Amount;

  public ParcelOpenedModel()
  {
  }

  public ParcelOpenedModel(string description, ActorRarity rarity, int amount, ParcelOpenedModelType type) {
    Description = description;
    Rarity = rarity;
    Amount = amount;
    Type = type;
  }

  public ParcelOpenedModel(string _characterId, bool _firstOpenCharacter, string description, ActorRarity rarity, int amount, ParcelOpenedModelType type) 
    : this(description, rarity, amount, type) {
    CharacterId = _characterId;
    FirstOpenCharacter = _firstOpenCharacter;
  }

  public override string ToString() {

    switch (Type)
    {
      case ParcelOpenedModelType.Characters:
        // Uses the first level entry for the character id, and the colour comes from that entry's
        // rarity rather than from the Rarity field.
        ActorModel actorModel = SettingsProvider.Instance.Actors.GetActorModelLevelsById(CharacterId)[0];
        if (actorModel != null)
        {
          string colorText = ResourcesManager.GetRarityColorText(actorModel.Rarity);
          // The argument order differs from the placeholders: {2} is the colour, {0} the name and
          // {1} the job.
          return string.Format("<color={2}>{0}</color> {1}", actorModel.GetName(), actorModel.GetJobName(), colorText);
        }
        else
        {
          return string.Empty;
        }
      case ParcelOpenedModelType.Coins:
        return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=2>");
      case ParcelOpenedModelType.Gems:
        return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=1>");
      case ParcelOpenedModelType.Tickets:
        return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=4>");
    }

    return string.Empty;
  }
}
