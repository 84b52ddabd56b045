/*
 * Tracks one character owned by the player: its id, copy count, level, how often it was used in
 * battle, and three timestamps for creation, end of death and end of tournament. Each timestamp is
 * kept twice, as a DateTime for code and as a serialized long in seconds. The private setters keep
 * both copies in step, and Parsing rebuilds the DateTimes from the longs after loading. Data that
 * depends on the level (duplicate requirement, prices, rarity, death length) is looked up through
 * SettingsActorModel for the current id and level. Upgrades and duplicate sales raise global
 * events through EventsSystem.
 */
using UnityEngine;
using System;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;

[Serializable]
public class CharacterModel
{

  public const int START_LEVEL = 0;

  [SerializeField]
  private string id;
  [SerializeField]
  private int c;
  [SerializeField]
  private int l;
  [SerializeField]
  private int u;
  [SerializeField]
  private long cd;
  [SerializeField]
  private long de;
  [SerializeField]
  private long te;
  [SerializeField]
  private bool videoReductionUsed;

  /// <summary>
  /// Unity does not serialize these, since they are private and lack SerializeField; Parsing
  /// rebuilds them from the long fields.
  /// </summary>
  private DateTime createDateTime;
  private DateTime deathEndsAtDateTime;
  private DateTime tournamentEndsAtDateTime;

  public string ID
  {
    get
    {
      return id;
    }
    private set
    {
      id = value;
    }
  }

  public int Count
  {
    get
    {
      return c;
    }
    private set
    {
      c = value;
    }
  }

  public int Level
  {
    get
    {
      return l;
    }
    private set
    {
      l = value;
    }
  }

  public int UsedInGame
  {
    get
    {
      return u;
    }
    private set
    {
      u = value;
    }
  }

  public bool VideoReductionUsed => videoReductionUsed;

  public DateTime CreateDateTime
  {
    get
    {
      return createDateTime;
    }
    private set
    {
      createDateTime = value;
      // Mirrors the date as seconds so that it survives serialization.
      cd = TimeUtil.GetTimeFromDateInSeconds(createDateTime);
    }
  }
  public DateTime DeathEndsAtDateTime
  {
    get
    {
      return deathEndsAtDateTime;
    }
    private set
    {
      deathEndsAtDateTime = value;
      de = TimeUtil.GetTimeFromDateInSeconds(deathEndsAtDateTime);
    }
  }

  public Cash DeathTimerRestorePrice
  {
    get
    {
      if (IsDead() == false)
      {
        return new Cash();
      }
      else
      {
        // The price scales with the death time still remaining; GetCashMask supplies the
        // rarity-based mask passed along with it.
        return TimeUtil.TimeToCash(deathEndsAtDateTime - TimeUtil.UtcNow, GetCashMask());
      }

    }
  }

  public DateTime TournamentEndsAtDateTime
  {
    get
    {
      return tournamentEndsAtDateTime;
    }
    private set
    {
      tournamentEndsAtDateTime = value;
      te = TimeUtil.GetTimeFromDateInSeconds(tournamentEndsAtDateTime);
    }
  }

  public ActorModel SettingsActorModel
  {
    get
    {
      // Looked up on every access, so any result read through it follows the current Level.
      return SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(ID, Level);
    }
  }

  /// <summary>
  /// A new character owns one copy at START_LEVEL, is alive because its death end is MinValue, and
  /// is stamped as created now.
  /// </summary>
  public CharacterModel()
  {
    Level = START_LEVEL;
    Count = 1;
    UsedInGame = 0;
    DeathEndsAtDateTime = DateTime.MinValue;
    CreateDateTime = TimeUtil.UtcNow;
    videoReductionUsed = false;
  }

  public CharacterModel(string _id) : this()
  {
    ID = _id;
  }

  public CharacterModel(string _id, int _level, int _count) : this(_id)
  {
    Level = _level;
    Count = _count;
  }

  public bool MaxLevelReached()
  {
    return Level >= PublicVariables.MAX_CHARACTER_LEVEL;
  }

  public bool CanBeUpdraded()
  {
    // Both the duplicate requirement and the cash requirement come from the settings entry for the
    // current level.
    return HasRequiredDublicatesForUpdate() && HasRequiredCashForUpdate();
  }

  public bool HasRequiredDublicatesForUpdate()
  {
    return DublicatesCount() >= SettingsActorModel.DuplicatesAmountRequired;
  }

  public bool HasRequiredCashForUpdate()
  {
    return InventoryManager.HasCash(SettingsActorModel.UpgradePrice);
  }

  /// <summary>
  /// Consumes the required duplicates and raises the level. For example, with Count 5 and 3
  /// required, Count becomes 2. The event carries the settings model of the new level, because
  /// SettingsActorModel is read after Level++. Returns false only when the maximum level is already
  /// reached.
  /// </summary>
  public bool UpgradeCharacter()
  {

    if (MaxLevelReached()) {
      return false;
    }

    Count -= SettingsActorModel.DuplicatesAmountRequired;
    Level++;

    ActorUpdatedEvent eventAcorUpdate = new ActorUpdatedEvent();
    eventAcorUpdate.eventType = SystemEventType.Global;
    eventAcorUpdate.updatedActor = SettingsActorModel;

    EventsSystem.ProccessEvent(eventAcorUpdate);

    return true;
  }

  public void AddCharacter()
  {
    Count++;
  }

  public void UseInBattle()
  {
    UsedInGame++;
  }

  public void DieInBattle()
  {
    if (IsDead())
    {
      Logger.Log(LogMode.Warning, LoggerLogType.GamePlay, new object[] {
        "DieInBattle already dead actor"
      });
      return;
    }
    // Death lasts the actor's configured number of seconds from now, and a new death allows the
    // video reduction again.
    DeathEndsAtDateTime = TimeUtil.UtcNow.AddSeconds(SettingsActorModel.DeathInSeconds);
    videoReductionUsed = false;
  }

  public void ReduceDeathTime()
  {
    DeathEndsAtDateTime = DateTime.MinValue;
    videoReductionUsed = false;
  }

  /// <summary>
  /// Shortens the death by the given seconds and marks the video reduction as used. For example,
  /// 300 seconds left minus 120 leaves 180. If the reduction exceeds the time left, the end moves
  /// into the past and the character counts as alive.
  /// </summary>
  public void ReduceDeathTime(int _seconds)
  {
    TimeSpan reductionValue = new TimeSpan(0, 0, _seconds);
    DeathEndsAtDateTime = DeathEndsAtDateTime.Subtract(reductionValue);
    videoReductionUsed = true;
  }

  public void Resurrect()
  {
    DeathEndsAtDateTime = DateTime.MinValue;
    videoReductionUsed = false;
  }

  public void TournametStarted(long tournamentDuration)
  {
    TournamentEndsAtDateTime = TimeUtil.UtcNow.AddSeconds(tournamentDuration);
  }

  public int SecondsToResurect()
  {
    if (IsDead())
    {
      // The cast truncates toward zero, so 90.7 seconds left returns 90.
      return (int)(DeathEndsAtDateTime - TimeUtil.UtcNow).TotalSeconds;
    }
    return 0;
  }

  public bool OnTournament()
  {
    return TimeUtil.UtcNow < TournamentEndsAtDateTime;
  }

  /// <summary>
  /// A death end of MinValue means alive, because the current time is never earlier than it.
  /// </summary>
  public bool IsDead()
  {
    return TimeUtil.UtcNow < DeathEndsAtDateTime;
  }

  public bool CanSellCharacter()
  {
    // One copy is always kept and only the extras count as duplicates; for example, Count 4 gives
    // 3.
    return Count > 1;
  }

  public int DublicatesCount()
  {
    if (CanSellCharacter())
    {
      return Count - 1;
    }
    return 0;
  }

  /// <summary>
  /// Sells every extra copy, leaving Count at 1. It then posts a PlayFab event whose CoinsEarned is
  /// the level's coin sell price times the amount (for example, 10 coins times 3 gives 30) and
  /// raises ActorsSoldEvent. The outcome of the post is only logged.
  /// </summary>
  public bool SellAllDublicates()
  {
    if (CanSellCharacter())
    {
      int amountOfDuplicates = DublicatesCount();
      Count -= amountOfDuplicates;

      string playFabEventName = "duplicates_sold";
      Dictionary<string, object> eventData = new Dictionary<string, object>()
      {
        { "CharacterId", id },
        { "DuplicatesAmount", amountOfDuplicates },
        { "CoinsEarned", SettingsActorModel.SellPrice.Coins * amountOfDuplicates }
      };

      PlayfabWrapper.PostCustomEvent(playFabEventName, eventData, (WriteEventResponse data) =>
      {
        Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
      }, (PlayFabError error) =>
      {
        Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
      });

      ActorsSoldEvent soldEvent = new ActorsSoldEvent();
      soldEvent.count = amountOfDuplicates;
      soldEvent.eventType = SystemEventType.Global;

      EventsSystem.ProccessEvent(soldEvent);

      return true;
    }
    return false;
  }

  public Cash GetCashMask()
  {
    // Rarity picks the mask handed to TimeToCash: Basic and LowKey give Cash(1,0), Boujee and GOAT
    // give Cash(0,1), and any other rarity gives Cash(1,1).
    switch (SettingsActorModel.Rarity)
    {
      case ActorRarity.Basic:
      case ActorRarity.LowKey:
        return new Cash(1, 0);
      case ActorRarity.Boujee:
      case ActorRarity.GOAT:
        return new Cash(0, 1);
      default:
        return new Cash(1, 1);
    }
  }

  /// <summary>
  /// Must run after deserialization, or IsDead, OnTournament and the restore price read default
  /// dates instead of the saved ones. Going through the setters also rewrites the longs from the
  /// converted dates.
  /// </summary>
  public void Parsing()
  {
    CreateDateTime = TimeUtil.LongToTime(cd);
    DeathEndsAtDateTime = TimeUtil.LongToTime(de);
    TournamentEndsAtDateTime = TimeUtil.LongToTime(te);
  }

}
