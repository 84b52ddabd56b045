/*
 * Turns two ActorModel snapshots into display lines for the stats that changed, and defines
 * ActorModel itself: a serializable bundle of combat, visual and economy settings with sprite
 * lookups, shallow copying, localized names and operators that apply ability effects.
 * ActorDiffModel does all its work in the constructor. It stores one difference and one flag per
 * stat. Each text property later returns an empty string unless its flag is set, and otherwise
 * formats a localized stat name with a signed, rounded value. ActorModel copies come from
 * MemberwiseClone, so the * operator can apply a sorted effect list to a copy while the caller's
 * model keeps its own value fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text properties look up localized strings and settings on every read rather than caching
/// them, so only the differences and flags are fixed at construction.
/// </summary>
public class ActorDiffModel
{
    private const string SIGN_PLUS = "+";
    /// <summary>
    /// Prefix then number; GetParamWithSign passes either the plus sign or an empty prefix.
    /// </summary>
    private const string SIGN_FORMAT = "{0}{1}";
    
    /// <summary>
    /// Value first, then stat name: a name "X" with value "+20" gives "+20 X".
    /// </summary>
    private const string SIMPLE_FORMAT = "{1} {0}";
    /// <summary>
    /// Same order with a percent sign after the value, so "+5" and name "X" give "+5% X".
    /// </summary>
    private const string PERCENT_FORMAT = "{1}% {0}";
    /// <summary>
    /// Label, colon, line break, then the ability name after one space.
    /// </summary>
    private const string ABILITY_FORMAT = "{0}:\n {1}";

    /// <summary>
    /// Each stat below follows one pattern: a difference set in the constructor, a flag that
    /// becomes true only when that difference is non-zero, and a text property that returns an
    /// empty string while the flag is false.
    /// </summary>
    private float hpDiff;
    private bool hasHPDiff = false;
    public bool HasHPDiff
    {
        get 
        {
            return hasHPDiff;
        }
    }

    public string HPDiffText
    {
        get
        {
            if (HasHPDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_HP), GetParamWithSign(hpDiff));
            }
            return string.Empty;
        }
    }

    private float damageDiff;
    private bool hasDamageDiff = false;
    public bool HasDamageDiff
    {
        get 
        {
            return hasDamageDiff;
        }
    }

    public string DamageDiffText
    {
        get
        {
            if (HasDamageDiff)
            {
                // Healer actors reuse the HP label for their damage line.
                var localizationKey = isHealer ? StringKey.DETAIL_INFO_PARAM_HP : StringKey.DETAIL_INFO_PARAM_DAMAGE;
                string statName = LocalizationProvider.GetString(localizationKey);
                return GetSimpleFormat(statName, GetParamWithSign(damageDiff));
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Copied from the current model only when the damage values differ; otherwise it stays false.
    /// </summary>
    private bool isHealer = false;

    private float splashDamageDiff;
    private bool hasSplashDamageDiff = false;
    public bool HasSplashDamageDiff
    {
        get
        {
            return hasSplashDamageDiff;
        }
    }

    public string SplashDamageDiffText
    {
        get
        {
            if (HasSplashDamageDiff)
            {
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPLASH_DAMAGE);
                return GetSimpleFormat(statName, GetParamWithSign(splashDamageDiff));
            }
            return string.Empty;
        }
    }

    private float attackSpeedDiff;
    private bool hasAttackSpeedDiff = false;
    public bool HasAttackSpeedDiff
    {
        get 
        {
            return hasAttackSpeedDiff;
        }
    }

    public string AttackSpeedDiffText
    {
        get
        {
            if (HasAttackSpeedDiff)
            {
                // The value comes from DelayInSec, so a shorter delay between attacks shows as a
                // negative number.
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_ATTACK_SPEED);
                return GetSimpleFormat(statName, GetParamWithSign(attackSpeedDiff));
            }
            return string.Empty;
        }
    }

    private float speedDiff;
    private bool hasSpeedDiff = false;
    public bool HasSpeedDiff
    {
        get 
        {
            return hasSpeedDiff;
        }
    }

    public string SpeedDiffText
    {
        get
        {
            if (HasSpeedDiff)
            {
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPEED);
                return GetSimpleFormat(statName, GetParamWithSign(speedDiff));
            }
            return string.Empty;
        }
    }

    private float rangeDiff;
    private bool hasRangeDiff = false;
    public bool HasRangeDiff
    {
        get 
        {
            return hasRangeDiff;
        }
    }

    public string RangeDiffText
    {
        get
        {
            if (HasRangeDiff)
            {
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_RANGE);
                return GetSimpleFormat(statName, GetParamWithSign(rangeDiff));
            }
            return string.Empty;
        }
    }

    private float critDamageChanceDiff;
    private bool hasCritDamageChanceDiff = false;
    public bool HasCritDamageChanceDiff
    {
        get
        {
            return hasCritDamageChanceDiff;
        }
    }

    public string CritDamageChanceDiffText
    {
        get
        {
            if (HasCritDamageChanceDiff)
            {
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_CRITICAL_CHANCE);
                // Critical chance and defense are held as percents, so they use the percent
                // format.
                return GetPercentFormat(statName, GetParamWithSign(critDamageChanceDiff));
            }
            return string.Empty;
        }
    }

    private float defenseDiff;
    private bool hasDefenseDiff = false;
    public bool HasDefenseDiff
    {
        get
        {
            return hasDefenseDiff;
        }
    }

    public string DefenseDiffText
    {
        get
        {
            if (HasDefenseDiff)
            {
                string statName = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEFENSE);
                return GetPercentFormat(statName, GetParamWithSign(defenseDiff));
            }
            return string.Empty;
        }
    }

    private int abilityDiffId;
    private bool hasAbilityDiff = false;
    public bool HasAbilityDiff
    {
        get 
        {
            return hasAbilityDiff;
        }
    }

    /// <summary>
    /// Shows the newly gained ability's Name under the localized label; an id that the ability
    /// settings cannot resolve yields an empty string even though HasAbilityDiff is true.
    /// </summary>
    public string AbilityDiffText
    {
        get
        {
            if (HasAbilityDiff)
            {
                var abilityModel = SettingsProvider.Instance.Abilities.GetAbilityById(abilityDiffId);
                if (abilityModel == null) {
                    return string.Empty;
                }
                string abilityName = SettingsProvider.Instance.Abilities.GetAbilityById(abilityDiffId).Name;
                return GetAbilityFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_ABILITY), abilityName);
            }
            return string.Empty;
        }
    }

    private float deathTimerPercentDiff;
    private bool hasDeathTimerPercentDiff = false;
    public bool HasDeathTimerPercentDiff
    {
        get
        {
            return hasDeathTimerPercentDiff;
        }
    }

    public string DeathTimerPercentDiffText
    {
        get
        {
            if (HasDeathTimerPercentDiff)
            {
                string deathTimeFormat = LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEATH_TIME_DIFF);
                // The localized string is itself the format, and the signed value fills its {0}
                // placeholder.
                return string.Format(deathTimeFormat, GetParamWithSign(deathTimerPercentDiff));
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Both arguments must be non-null. Every difference is current minus previous, except damage,
    /// which is absolute, and the death timer, which is previous minus current.
    /// </summary>
    public ActorDiffModel(ActorModel _prevActorLevel, ActorModel _currentActorLevel)
    {
        hpDiff = _currentActorLevel.MaxHealth - _prevActorLevel.MaxHealth;
        // Mathf.Abs(x) > 0 holds for any non-zero difference, so even 0.001 sets the flag,
        // although the text later rounds it to two decimals and shows "+0".
        if (Mathf.Abs(hpDiff) > 0)
        {
            hasHPDiff = true;
        }

        // Damage is taken as an absolute value, so its text always carries a plus sign: -10 to -15
        // gives 5, shown as "+5".
        damageDiff = Mathf.Abs(_currentActorLevel.Damage - _prevActorLevel.Damage);
        if (damageDiff > 0)
        {
            isHealer = _currentActorLevel.isHealler;
            hasDamageDiff = true;
        }

        splashDamageDiff = _currentActorLevel.SplashDamage - _prevActorLevel.SplashDamage;
        if (Mathf.Abs(splashDamageDiff) > 0)
        {
            hasSplashDamageDiff = true;
        }

        attackSpeedDiff = _currentActorLevel.DelayInSec - _prevActorLevel.DelayInSec;
        if (Mathf.Abs(attackSpeedDiff) > 0)
        {
            hasAttackSpeedDiff = true;
        }

        speedDiff = _currentActorLevel.Speed - _prevActorLevel.Speed;
        if (Mathf.Abs(speedDiff) > 0)
        {
            hasSpeedDiff = true;
        }

        rangeDiff = _currentActorLevel.AttackDistance - _prevActorLevel.AttackDistance;
        if (Mathf.Abs(rangeDiff) > 0)
        {
            hasRangeDiff = true;
        }

        critDamageChanceDiff = _currentActorLevel.CriticalChancePercent - _prevActorLevel.CriticalChancePercent;
        if (Mathf.Abs(critDamageChanceDiff) > 0)
        {
            hasCritDamageChanceDiff = true;
        }

        defenseDiff = _currentActorLevel.DefensePercent - _prevActorLevel.DefensePercent;
        if (Mathf.Abs(defenseDiff) > 0)
        {
            hasDefenseDiff = true;
        }

        // Only gaining an ability counts: the previous level must have an id of 0 or below and the
        // current one a positive id. Switching from one ability to another sets no flag.
        if (_currentActorLevel.AbilityNameId > 0 && _prevActorLevel.AbilityNameId <= 0)
        {
            abilityDiffId = _currentActorLevel.AbilityNameId;
            hasAbilityDiff = true;
        }

        var deathInSeconcdsDiff = _prevActorLevel.DeathInSeconds - _currentActorLevel.DeathInSeconds;
        // Only a shorter timer is reported. A previous value of zero is excluded because it is the
        // divisor below.
        if (deathInSeconcdsDiff > 0 && _prevActorLevel.DeathInSeconds != 0)
        {
            // The result is the reduction as a negated rounded percent of the old timer. Example:
            // 3600 to 1800 gives -50.
            deathTimerPercentDiff = -Mathf.Round(100f * deathInSeconcdsDiff / _prevActorLevel.DeathInSeconds);
            hasDeathTimerPercentDiff = true;
        }
    }

    private string GetSimpleFormat(string paramName, string paramValueText)
    {
        return string.Format(SIMPLE_FORMAT, paramName, paramValueText);
    }

    private string GetPercentFormat(string paramName, string paramValueText)
    {
        return string.Format(PERCENT_FORMAT, paramName, paramValueText);
    }

    private string GetAbilityFormat(string paramName, string paramValueText)
    {
        return string.Format(ABILITY_FORMAT, paramName, paramValueText);
    }

    /// <summary>
    /// Rounds to two decimals, then adds a sign: 1.234 gives "+1.23", -0.5 gives "-0.5" because the
    /// number carries its own minus, and 0 gives "+0". With _showPlus false, a non-negative value
    /// is returned with no prefix.
    /// </summary>
    private string GetParamWithSign(float _param, bool _showPlus = true)
    {
        _param = (float)Math.Round(_param, 2);
        if (_param < 0)
        {
            return string.Format(SIGN_FORMAT, string.Empty, _param);
        }
        if (_showPlus)
        {
            return string.Format(SIGN_FORMAT, SIGN_PLUS, _param);
        }
        return _param.ToString();
    }
}

/// <summary>
/// A plain data model with public fields; the initial values below are what a freshly constructed
/// instance holds.
/// </summary>
[Serializable]
public class ActorModel : ICloneable
{
    private const string CATEGORY_MELEE = "Melee";
    private const string CATEGORY_RANGED = "Ranged";
    private const string CATEGORY_BUFF = "Buff";
    /// <summary>
    /// GetCategoryName compares each tag against these in this order.
    /// </summary>
    private readonly string[] CATEGORY_TAGS = { CATEGORY_MELEE, CATEGORY_RANGED, CATEGORY_BUFF };

    public string BodyAtlasId;
    public string Job;
    public string HeadAtlasId;
    public string BodyAtlasPaletteSwapId;
    public string HeadAtlasPaletteSwapId;
    public float CurrentHealth = 100;
    public float MaxHealth = 100;
    public float AttackDistance = 200;
    public float AttackAngle = 30;
    public float AttackAngleOffset;
    public float CriticalChancePercent = 0f;
    public float DefensePercent = 0f;
    public float DelayInSec = 0.5f;
    public float Damage = -10;
    public float SplashDamage = -10;
    public float SplashRange = 100;
    public float Speed = 1.2f;
    public float ImpactDamage = -50;
    public bool isHealler = false;
    public int AttackNameId = 1;
    public int DeathInSeconds = 3600;
    public int heallerAbilityId = -1;
    public int AbilityNameId = -1;
    public float AbilityDelay = 1f;
    public AttackGroupId groupAttackId = AttackGroupId.Enemies;
    public AttackGroupId groupDamageId = AttackGroupId.Enemies;
    public string ID;
    public int Level;
    public Cash UpgradePrice;
    public string[] Tags;
    public Cash SellPrice;
    public ActorRarity Rarity;
    public int DuplicatesAmountRequired = 1;
    public int PowerLevel = 1;
    public float Transparency = 1f;
    public float AbilityEnabled = 1f;
    public bool IsBoss;

    public Sprite AnimationAtlasBody
    {
        get 
        {
            return ResourcesManager.GetActorsAtlas(BodyAtlasId);
        }
    }
    public Sprite AnimationAtlasHead
    {
        get 
        {
            return ResourcesManager.GetActorsAtlas(HeadAtlasId);
        }
    }
    /// <summary>
    /// An empty BodyAtlasPaletteSwapId goes straight to the atlas's "_palette000" sprite. Otherwise
    /// the "_palette{id}" sprite is tried, and a missing one logs a warning and falls back to
    /// "_palette000". A null id does not equal string.Empty, so it is looked up as
    /// "{atlas}_palette" and falls back if no sprite has that name.
    /// </summary>
    public Sprite AtlasBodyPaletSwap
    {
        get
        {
            if (string.Empty.Equals(BodyAtlasPaletteSwapId))
            {
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
            }
            var sprite = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette{1}", BodyAtlasId, BodyAtlasPaletteSwapId));
            if (sprite != null)
            {
                return sprite;
            }
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor BODY: ", BodyAtlasId, " palette id =", BodyAtlasPaletteSwapId);
            return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
        }
    }

    /// <summary>
    /// Looks up the body atlas's "_palette999" sprite and falls back to "_palette000" with a
    /// warning when it is missing.
    /// </summary>
    public Sprite AtlasDisabledBodyPaletSwap
    {
        get
        {
            var sprite = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette999", BodyAtlasId));
            if (sprite != null)
            {
                return sprite;
            }
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor DISABLED BODY: ", BodyAtlasId, " palette id =", BodyAtlasPaletteSwapId);
            return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
        }
    }

    /// <summary>
    /// Same lookup and fallback as AtlasBodyPaletSwap, using the head atlas and
    /// HeadAtlasPaletteSwapId.
    /// </summary>
    public Sprite AtlasHeadPaletSwap
    {
        get
        {
            if (string.Empty.Equals(HeadAtlasPaletteSwapId))
            {
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
            }
            var sprite = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette{1}", HeadAtlasId, HeadAtlasPaletteSwapId));
            if (sprite != null)
            {
                return sprite;
            }
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor HEAD: ", HeadAtlasId, " palette id =", HeadAtlasPaletteSwapId);
            return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
        }
    }

    public Sprite AtlasDisabledHeadPaletSwap
    {
        get
        {
            var sprite = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette999", HeadAtlasId));
            if (sprite != null)
            {
                return sprite;
            }
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor DISABLED HEAD: ", HeadAtlasId, " palette id =", HeadAtlasPaletteSwapId);
            return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
        }
    }

    /// <summary>
    /// Created in the parameterless constructor and shared by reference with every copy made
    /// through Clone.
    /// </summary>
    private List<CharacterCollectionModel> collectionList;
    public List<CharacterCollectionModel> CollectionList
    {
        get 
        {
            return collectionList;
        }
    }

    public ActorModel()
    {
        collectionList = new List<CharacterCollectionModel>();
        SellPrice = new Cash();
    }

    /// <summary>
    /// Chains to the parameterless constructor for the list and sell price, then sets groupAttackId
    /// to None instead of the Enemies default.
    /// </summary>
    public ActorModel(string id, int level) : this() 
    {
        ID = id;
        Level = level;
        groupAttackId = AttackGroupId.None;
    }

    /// <summary>
    /// Returns a fresh copy of the model held in settings for this ID and Level, so any changes
    /// made to this instance are left out.
    /// </summary>
    public ActorModel CopyInitial()
    {
        ActorModel model = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(ID, Level);
        return model.Copy();
    }

    public ActorModel Copy()
    {
        return this.Clone() as ActorModel;
    }

    #region ICloneable

    /// <summary>
    /// MemberwiseClone is shallow: value fields are duplicated, while reference-type fields such as
    /// collectionList and Tags stay shared with the source.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    #endregion ICloneable

    /// <summary>
    /// Works on a copy, so the left operand's value fields stay unchanged. Effects are applied to
    /// that copy one by one, with a factor of 1, in list order. ActorModelCoeficients keeps that
    /// order sorted by priority and then by time added. Null coefficients log a warning and return
    /// the unmodified copy.
    /// </summary>
    public static ActorModel operator *(ActorModel _modelToUpdate, ActorModelCoeficients _coeficients)
    {
        ActorModel resultModel = _modelToUpdate.Copy();

        if (_coeficients == null)
        {
            Logger.LogWarning("empty coeficients to update");
            return resultModel;
        }

        foreach (AbilityEffectModel effect in _coeficients.ApplyedEffects)
        {
            effect.ApplyEffectToModel(resultModel, 1f);
        }
        return resultModel;
    }

    /// <summary>
    /// Unlike *, this makes no copy: the model is passed straight to the effect, and the effect's
    /// return value is the result.
    /// </summary>
    public static ActorModel operator +(ActorModel _modelToUpdate, AbilityEffectModel _abilityEffect)
    {
        return _abilityEffect.ApplyEffectToModel(_modelToUpdate, 1f);
    }

    /// <summary>
    /// The lookup key is the enum value's name followed by ID.
    /// </summary>
    public string GetName()
    {
        return LocalizationProvider.GetString(StringKey.ACTOR_NAME_ + ID);
    }

    public string GetJobName()
    {
        return LocalizationProvider.GetString(StringKey.JOB_NAME_ + Job);
    }

    /// <summary>
    /// Scans Tags in order and returns the localized name of the first tag exactly equal to Melee,
    /// Ranged or Buff. Returns an empty string when none matches. Tags must be non-null.
    /// </summary>
    public string GetCategoryName()
    {
        for (int i = 0; i < Tags.Length; i++)
        {
            string tag = Tags[i];
            for (int j = 0; j < CATEGORY_TAGS.Length; j++)
            {
                if (CATEGORY_TAGS[j].Equals(tag))
                {
                    return LocalizationProvider.GetString(StringKey.ACTOR_CATEGORY_ + tag);
                }
            }            
        }
        return string.Empty;
    }

    public void AddCharacterCollectionModel(CharacterCollectionModel _characterCollectionModel)
    {
        collectionList.Add(_characterCollectionModel);
    }

    /// <summary>
    /// Basic and any unlisted rarity share RARITY_0.
    /// </summary>
    public static string GetRarityText(ActorRarity rarity)
    {
        switch (rarity)
        {
            case ActorRarity.LowKey:
                return LocalizationProvider.GetString(StringKey.RARITY_1);
            case ActorRarity.Boujee:
                return LocalizationProvider.GetString(StringKey.RARITY_2);
            case ActorRarity.GOAT:
                return LocalizationProvider.GetString(StringKey.RARITY_3);
            case ActorRarity.Basic:
            default:
                return LocalizationProvider.GetString(StringKey.RARITY_0);
        }
    }
}
