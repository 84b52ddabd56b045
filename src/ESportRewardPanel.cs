/*
 * Shows the result of an e-sport tournament, with a landscape and a portrait layout built from the
 * same data. Init fills both layouts with per-round reward items, the rating text and, when too
 * few rounds were won, a defeat icon. It then shows only the layout matching the current
 * orientation.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ESportRewardPanel : BasePanel
{
    [SerializeField]
    private GameObject horizontalLayout;
    [SerializeField]
    private GameObject verticalLayout;
    [SerializeField]
    private Image horizontalResultIcon;
    [SerializeField]
    private TextMeshProUGUI horizontalTotalRaiting;
    [SerializeField]
    private EsportRewardItem[] horizontalEsportItems;

    [SerializeField]
    private Image verticalResultIcon;
    [SerializeField]
    private TextMeshProUGUI verticalTotalRaiting;
    [SerializeField]
    private EsportRewardItem[] verticalEsportItems;

    [SerializeField]
    private TextMeshProUGUI collectButtonLabel;
    [SerializeField]
    private TextMeshProUGUI collectButtonLabelHorizontal;

    [SerializeField]
    private Sprite defeatSprite;

    public void Init(ESportTournamentResult tournamentResult, int newRaiting)
    {
        InitHorizontal(tournamentResult, newRaiting);
        InitVertical(tournamentResult, newRaiting);
        
        // Both layouts are already filled, so this only toggles which one is active.
        OnChangeOrientation(UIRoot.Instance.CurrentOrientation);
    }

    void InitHorizontal(ESportTournamentResult tournamentResult, int newRaiting)
    {
        // The looseReward passed to item i is true only when an earlier round had a negative
        // scorePointsDelta, since it is set after that item's Init: deltas 5, -3, 2 give false,
        // false, true. scorePointsDelta needs at least as many entries as there are items.
        bool looseReward = false;
        for (int i = 0; i < horizontalEsportItems.Length; ++i)
        {
            horizontalEsportItems[i].Init(tournamentResult, i, looseReward);
            if (tournamentResult.scorePointsDelta[i] < 0)
                looseReward = true;
        }

        horizontalTotalRaiting.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_RAITING, newRaiting);

        // Winning fewer rounds than there are items counts as a defeat: with 3 items and 2 wins
        // the defeat sprite overrides the icon.
        if (tournamentResult.roundsWin < horizontalEsportItems.Length)
            horizontalResultIcon.overrideSprite = defeatSprite;
    }

    void InitVertical(ESportTournamentResult tournamentResult, int newRaiting)
    {
        // Same rule as the horizontal layout.
        bool looseReward = false;
        for (int i = 0; i < verticalEsportItems.Length; ++i)
        {
            verticalEsportItems[i].Init(tournamentResult, i, looseReward);
            if (tournamentResult.scorePointsDelta[i] < 0)
                looseReward = true;
        }

        verticalTotalRaiting.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_RAITING, newRaiting);

        if (tournamentResult.roundsWin < verticalEsportItems.Length)
            verticalResultIcon.overrideSprite = defeatSprite;
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        // An orientation other than Landscape or Portrait leaves both layouts hidden.
        horizontalLayout.SetActive(_newOrientatio == Orientation.Landscape);
        verticalLayout.SetActive(_newOrientatio == Orientation.Portrait);
    }
    
    public void OnCollectButton()
    {
        Close();
    }
    
    public override void OnLocalizationUpdated()
    {
        collectButtonLabel.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);
        collectButtonLabelHorizontal.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);
        base.OnLocalizationUpdated();
    }
}
