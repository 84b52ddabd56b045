/*
 * Shows one result from an opened parcel, choosing a character portrait or a sprite with an amount
 * according to the result type. The character branch looks the character up in the player's data,
 * hides the plain image, applies the actor textures and writes a localized name, a job line and a
 * rarity colour. Every other branch hides the actor view and shows a fixed sprite with the amount.
 * Types not listed in the switch leave the item unchanged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class GachaRewardItem : MonoBehaviour
{
    [SerializeField]
    private Sprite coinSprite;

    [SerializeField]
    private Sprite gemSprite;

    [SerializeField]
    private Sprite eSportSprite;

    [SerializeField]
    private TextMeshProUGUI rewardText;
    [SerializeField]
    private Image		    rewardImage;
    [SerializeField]
    private UIMaterilaKeySetter actorView; 

    public void Init(ParcelOpenedModel parcelOpenedModel)
    {
        switch (parcelOpenedModel.Type)
        {
            case ParcelOpenedModelType.Characters:
                ShowCharacterReward(parcelOpenedModel.CharacterId, parcelOpenedModel.FirstOpenCharacter);
                break;
            case ParcelOpenedModelType.Coins:
                ShowCoinReward(parcelOpenedModel.Amount);
                break;
            case ParcelOpenedModelType.Gems:
                ShowGemReward(parcelOpenedModel.Amount);
                break;
            case ParcelOpenedModelType.Tickets:
                ShowTicketReward(parcelOpenedModel.Amount);
                break;
        }
    }

    public void ShowCharacterReward(string _id, bool _isNew)
    {
        CharacterModel characterModel = PlayerData.Instance.DataModel.Characters.GetCharacterById(_id);
        rewardImage.gameObject.SetActive(false);
        // An id that is missing from the player's characters hides both the image and the actor
        // view and leaves the text as it was.
        if(characterModel != null)
        {
            actorView.gameObject.SetActive(true);

            actorView.SetNewTextures(characterModel.SettingsActorModel);

            // A first-time character gets a red localized NEW line above its name; otherwise the
            // prefix is empty.
            string newString = _isNew ? "<color=red>" + LocalizationProvider.GetString(StringKey.NEW) + "</color>\n" : string.Empty;
            // The name line is followed by a line break and then the job name in white. The whole
            // text takes the rarity colour, except for the tagged parts.
            rewardText.text = string.Format("{0}{1}{2}<color=white>{3}</color>", newString, characterModel.SettingsActorModel.GetName(), System.Environment.NewLine, characterModel.SettingsActorModel.GetJobName());
            rewardText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);
        }
        else
        {
            actorView.gameObject.SetActive(false);
        }
    }

    public void ShowTicketReward(int count)
    {
        rewardImage.gameObject.SetActive(true);
        actorView.gameObject.SetActive(false);

        rewardImage.sprite = eSportSprite;
        SetRewardName(LocalizationProvider.GetString(StringKey.TICKET_6), count);
    }


    public void ShowCoinReward(int count)
    {
        rewardImage.gameObject.SetActive(true);
        actorView.gameObject.SetActive(false);

        rewardImage.sprite = coinSprite;
        SetRewardName(LocalizationProvider.GetString(StringKey.COIN_NAME), count);
    }

    public void ShowGemReward(int count)
    {
        rewardImage.gameObject.SetActive(true);
        actorView.gameObject.SetActive(false);

        rewardImage.sprite = gemSprite;
        SetRewardName(LocalizationProvider.GetString(StringKey.GEM_NAME), count);
    }
    
    private void SetRewardName(string name, int count)
    {
        if (rewardText != null) {
            // Writes the count, a line break, then the name, so 250 coins shows 250 above the coin
            // name.
            rewardText.text = string.Format("{0}{1}{2}", count, System.Environment.NewLine, name);
			}
    }
}
