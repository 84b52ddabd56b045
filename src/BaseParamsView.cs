/*
 * Fills a fixed set of serialized row views with a character's stats and colours each value by
 * comparing it with the same actor at level 0. Init looks up both actor models and creates one
 * blank model per row. GenerateParamsBlock then writes stats into those models in a fixed order
 * through AddParam, which takes rows one after another via currentInfoParam. Only after that are
 * the row views initialized, because each view reads its model once at Init. Rows that receive no
 * stat stay inactive and render blank. DetailInfoBaseParamElementModel is the plain data passed
 * from here to each row view.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseParamsView : MonoBehaviour
{
    private const string PARAMS_FORMAT = "{0}:";
    private const string PERCENT_FORMAT = "{0}%";

    [SerializeField]
    private List<DetailInfoBaseParamElementView> detailInfoBaseParamElementView = new List<DetailInfoBaseParamElementView>();

    /// <summary>
    /// Parallel to detailInfoBaseParamElementView by index: model i is handed to view i.
    /// </summary>
    private List<DetailInfoBaseParamElementModel> modelsList;
    private ActorModel baseActorModel;
    private ActorModel currentActorModel;
    /// <summary>
    /// Index of the next free row. It moves only when a stat is actually added, so skipped stats
    /// leave no gaps between rows.
    /// </summary>
    private int currentInfoParam;

    public GameObject GetInfoBaseGOById(int index)
    {
        // An index at or past the end of the list returns null instead of a row.
        if (detailInfoBaseParamElementView.Count > index)
        {
            return detailInfoBaseParamElementView[index].gameObject;
        }
        return null;
    }

    public void Init(CharacterModel _characterModel)
    {
        // The level 0 model is the baseline that CompareParams measures the current level against.
        baseActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(_characterModel.ID, 0);
        currentActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(_characterModel.ID, _characterModel.Level);
        modelsList = new List<DetailInfoBaseParamElementModel>();
        for (int i = 0; i < detailInfoBaseParamElementView.Count; i++)
        {
            // Odd is true for rows 0, 2, 4 and so on, and the row view shows its background only
            // for those rows.
            DetailInfoBaseParamElementModel model = new DetailInfoBaseParamElementModel
            {
                Active = false,
                Odd = i % 2 == 0
            };
            modelsList.Add(model);
        }
        currentInfoParam = 0;
        // This must run before the view loop below, since each view copies its model into the UI
        // only once, at Init.
        GenerateParamsBlock();
        for (int i = 0; i < detailInfoBaseParamElementView.Count; i++)
        {
            detailInfoBaseParamElementView[i].Init(modelsList[i]);
        }
    }

    private void GenerateParamsBlock()
    {
        // The call order here is the top-to-bottom row order. The four stats with a zero check can
        // drop out, and later rows then move up.
        AddCategory();
        AddHP();
        AddDamage();
        AddSplashDamage();
        AddAttackSpeed();
        AddSpeed();
        AddRange();
        AddCriticalDamageChance();
        AddDefence();
    }

    private void AddCategory()
    {
        // Category has no level comparison, so it is always white.
        AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_CATEGORY), currentActorModel.GetCategoryName(), Color.white);
    }

    private void AddHP()
    {
        AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_HP), currentActorModel.MaxHealth.ToString(), CompareParams(baseActorModel.MaxHealth, currentActorModel.MaxHealth));
    }

    private void AddDamage()
    {
        // Damage is shown as an absolute value, so -15 displays as 15. The label switches to the
        // heal string when isHealler is set.
        float currentParam = Mathf.Abs(currentActorModel.Damage);
        if (currentParam > 0)
        {
            AddParam(LocalizationProvider.GetString(currentActorModel.isHealler ? StringKey.DETAIL_INFO_PARAM_HEAL : StringKey.DETAIL_INFO_PARAM_DAMAGE), currentParam.ToString(), CompareParams(Mathf.Abs(baseActorModel.Damage), Mathf.Abs(currentActorModel.Damage)));
        }
    }

    private void AddSplashDamage()
    {
        float currentParam = Mathf.Abs(currentActorModel.SplashDamage);
        if (currentParam > 0)
        {
            AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPLASH_DAMAGE), currentParam.ToString(), CompareParams(Mathf.Abs(baseActorModel.SplashDamage), Mathf.Abs(currentActorModel.SplashDamage)));
        }
    }

    private void AddAttackSpeed()
    {
        AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_ATTACK_SPEED), currentActorModel.DelayInSec.ToString(), CompareParams(baseActorModel.DelayInSec, currentActorModel.DelayInSec));
    }

    private void AddSpeed()
    {
        AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPEED), currentActorModel.Speed.ToString(), CompareParams(baseActorModel.Speed, currentActorModel.Speed));
    }

    private void AddRange()
    {
        AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_RANGE), currentActorModel.AttackDistance.ToString(), CompareParams(baseActorModel.AttackDistance, currentActorModel.AttackDistance));
    }

    private void AddCriticalDamageChance()
    {
        float currentParam = currentActorModel.CriticalChancePercent;
        if (currentParam > 0)
        {
            // Crit chance keeps its float text, so 12.5 shows as "12.5%".
            AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_CRITICAL_CHANCE), string.Format(PERCENT_FORMAT, currentParam.ToString()), CompareParams(baseActorModel.CriticalChancePercent, currentActorModel.CriticalChancePercent));
        }
    }

    private void AddDefence()
    {
        float currentParam = currentActorModel.DefensePercent;
        if (currentParam > 0)
        {
            // Defense is truncated to an int before formatting, so 12.7 shows as "12%". The colour
            // still compares the untruncated values.
            AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEFENSE), string.Format(PERCENT_FORMAT, ((int)currentParam).ToString()), CompareParams(baseActorModel.DefensePercent, currentActorModel.DefensePercent));
        }
    }

    private Color CompareParams(float baseParam, float currentParam)
    {
        // Values within Mathf.Epsilon count as equal, giving white. For example, base 100 and
        // current 120 gives green, and base 100 and current 80 gives red.
        if (Mathf.Abs(currentParam - baseParam) < Mathf.Epsilon)
        {
            return Color.white;
        }
        else if (currentParam - baseParam > 0)
        {
            return Color.green;
        }
        return Color.red;
    }

    private void AddParam(string _leftText, string _rightText, Color _textColor)
    {
        // Each call takes the next row. The serialized list must therefore hold a row for every
        // stat that gets added, which is at most nine.
        DetailInfoBaseParamElementModel model = modelsList[currentInfoParam];
        model.Active = true;
        model.LeftText = string.Format(PARAMS_FORMAT, _leftText);
        model.RightText = _rightText;
        model.textColor = _textColor;
        currentInfoParam++;
    }
}

public class DetailInfoBaseParamElementModel
{
    public string LeftText;
    public string RightText;
    public bool Active;
    public bool Odd;
    public Color textColor;
}
