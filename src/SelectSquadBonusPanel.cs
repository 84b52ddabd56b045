/*
 * Lets the player pick one squad bonus from a paged vertical list. Init passes the models to the
 * scroll extension, hooks each created element's selection to this panel, and gives the scroll
 * snap a page count. Picking an element closes the panel first and then hands the chosen model to
 * the caller's callback.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectSquadBonusPanel : BasePanel
{
    [SerializeField]
    private ScrollRectExtentionSquadBonusMatchModel scrollRectExtention;
    [SerializeField]
    private VerticalScrollSnap verticalScrollSnap;

    private List<SquadBonusMatchModel> matchedSquadBonus;
    private Callbacks.SquadBonusMatchModelCallback squadBonusMatchModelCallback;

    /// <summary>
    /// Indexes element 0, so it needs at least one element to have been created.
    /// </summary>
    public SquadBonusMatcElement GetFirstBonus
    {
        get
        {
            return scrollRectExtention.UIElementList[0];
        }
    }

    private const int ITEM_PER_PAGE = 3;

    public void Init(List<SquadBonusMatchModel> _matchedSquadBonus, Callbacks.SquadBonusMatchModelCallback _squadBonusMatchModelCallback)
    {
        matchedSquadBonus = _matchedSquadBonus;
        squadBonusMatchModelCallback = _squadBonusMatchModelCallback;

        scrollRectExtention.SetupListOfModels(matchedSquadBonus);
        List<SquadBonusMatcElement> squadBonusMatcElementList = scrollRectExtention.UIElementList;
        for (int i = 0; i < squadBonusMatcElementList.Count; i++)
        {
            SquadBonusMatcElement elem = squadBonusMatcElementList[i];
            elem.InitElement(OnSquadBonusMatchSelected);
        }

        // Pages hold three items each, rounded up. For example, 7 bonuses give ceil(7/3) = 3
        // pages, and 0 give 0 pages.
        int totalPages = Mathf.CeilToInt((float)matchedSquadBonus.Count / (float)ITEM_PER_PAGE);
        verticalScrollSnap.Init(totalPages);
    }

    public override void Close()
    {
        // Because Close plays the click sound, a selection also plays it.
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    private void OnSquadBonusMatchSelected(SquadBonusMatchModel _squadBonusMatchModel)
    {
        // The panel is closed before the callback runs, so the callback can open other screens on
        // top.
        Close();
        if (squadBonusMatchModelCallback != null)
        {
            squadBonusMatchModelCallback(_squadBonusMatchModel);
        }
    }
}
