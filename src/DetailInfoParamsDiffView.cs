/*
 * Lists the stat changes carried by an ActorDiffModel in a fixed pool of row views. Init builds
 * one model per row, and every model shares the locked flag. It fills them in a fixed order from
 * the diff model's flag and text pairs, and only then initializes each view, since a view reads
 * its model once. DetailInfoParamDiffElementModel is the data handed to each row.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class ParamsDiffView : MonoBehaviour
{
    private const string PARAMS_FORMAT = "{0}:";
    private const string PERCENT_FORMAT = "{0}%";

    [SerializeField]
    private List<DetailInfoParamDiffElementView> paramElementsViewList = new List<DetailInfoParamDiffElementView>();

    private List<DetailInfoParamDiffElementModel> modelsList;
    private ActorDiffModel actorDiffModel;
    /// <summary>
    /// Next free row index. It is reset to 0 on every Init, so a reused view starts again from the
    /// top row.
    /// </summary>
    private int currentInfoParam;

    public void Init(bool _locked, ActorDiffModel _actorDiffModel)
    {
        actorDiffModel = _actorDiffModel;
        modelsList = new List<DetailInfoParamDiffElementModel>();
        for (int i = 0; i < paramElementsViewList.Count; i++)
        {
            DetailInfoParamDiffElementModel model = new DetailInfoParamDiffElementModel
            {
                Active = false,
                Odd = i % 2 == 0,
                Locked = _locked
            };
            modelsList.Add(model);
        }
        currentInfoParam = 0;
        GenerateParamsBlock();
        for (int i = 0; i < paramElementsViewList.Count; i++)
        {
            paramElementsViewList[i].Init(modelsList[i]);
        }
    }

    private void GenerateParamsBlock()
    {
        // Only set flags take a row, so the rows close up. With just HP and Range diffs, rows 0
        // and 1 show them and the rest stay blank.
        if (actorDiffModel.HasAbilityDiff)
        {
            AddParam(actorDiffModel.AbilityDiffText);
        }
        if (actorDiffModel.HasDeathTimerPercentDiff)
        {
            AddParam(actorDiffModel.DeathTimerPercentDiffText);
        }
        if (actorDiffModel.HasHPDiff)
        {
            AddParam(actorDiffModel.HPDiffText);
        }
        if (actorDiffModel.HasDamageDiff)
        {
            AddParam(actorDiffModel.DamageDiffText);
        }
        if (actorDiffModel.HasSplashDamageDiff)
        {
            AddParam(actorDiffModel.SplashDamageDiffText);
        }
        if (actorDiffModel.HasAttackSpeedDiff)
        {
            AddParam(actorDiffModel.AttackSpeedDiffText);
        }
        if (actorDiffModel.HasSpeedDiff)
        {
            AddParam(actorDiffModel.SpeedDiffText);
        }
        if (actorDiffModel.HasRangeDiff)
        {
            AddParam(actorDiffModel.RangeDiffText);
        }
        if (actorDiffModel.HasCritDamageChanceDiff)
        {
            AddParam(actorDiffModel.CritDamageChanceDiffText);
        }
        if (actorDiffModel.HasDefenseDiff)
        {
            AddParam(actorDiffModel.DefenseDiffText);
        }
    }

    private void AddParam(string text)
    {
        // Diffs beyond the number of rows are dropped rather than indexing past the list.
        if(currentInfoParam < modelsList.Count)
        {
            DetailInfoParamDiffElementModel model = modelsList[currentInfoParam];
            model.Active = true;
            model.Text = text;
            currentInfoParam++;
        }
    }
}

public class DetailInfoParamDiffElementModel
{
    public string Text;
    public bool Active;
    public bool Odd;
    public bool Locked;
}
