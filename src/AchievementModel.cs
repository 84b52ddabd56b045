/*
 * Lists achievement kinds between the First and Last markers, and pairs one kind with an integer
 * value in a serializable struct.
 */
using System;

[Serializable]
public enum AchievementType
{
    First,
    VideoInTheater,
    RoundInSurvivalModeWithoutLoosingActor,
    SurviveRoundOfHardcode,
    BossFightWithoutDamageFromBoss,
    UpgradeAnyCharacterToLevel3,
    Sell100Squaddies,
    Open50Parcels,
    Unlock100UniceSquaddies,
    GOATSquaddieDropFromParcel,
    UnlockInfluencerEntireSet,
    TwoBonusesGameStart,
    FourActorBonusGameStart,
    ResurrectADeceasedGOAT,
    UnlockSquaddieWithCode,
    PlayAllTurnamentsInArena,
    /// <summary>
    /// Last has value 16 and First has 0, with fifteen kinds between them.
    /// </summary>
    Last
}

[Serializable]
public struct AchievementModel
{
    public AchievementType type;
    public int Value;
}
