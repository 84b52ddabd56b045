/*
 * Shows the chosen squad bonus, or a placeholder message when none is chosen, and on click opens a
 * selection panel with the matching bonuses. Init stores the selection, the candidate list, the
 * callback and the enabled flag, then redraws. The click handler passes the list and callback to
 * the panel, which uses them to report the new choice.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectSquadBonusElement : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI squadBonusMatchName;
    [SerializeField] private TextMeshProUGUI squadBonusMatchDescription;
    [SerializeField] private TextMeshProUGUI squadBonusMatchMessageState;
    public GameObject clickZone;

    private SquadBonusMatchModel selectedSuqadBonus;
    private List<SquadBonusMatchModel> matchedSquadBonus;

    private Callbacks.SquadBonusMatchModelCallback squadBonusMatchModelCallback;
    private bool state;

    public void Init(SquadBonusMatchModel _selectedSuqadBonus, List<SquadBonusMatchModel> _matchedSquadBonus, Callbacks.SquadBonusMatchModelCallback _squadBonusMatchModelCallback, bool _state = true)
    {
        selectedSuqadBonus = _selectedSuqadBonus;
        matchedSquadBonus = _matchedSquadBonus;
        squadBonusMatchModelCallback = _squadBonusMatchModelCallback;
        // When false, clicks only play the sound and open nothing.
        this.state = _state;

        UpdateUI();
    }

    public void OnSelectNewSquadBonusClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // The panel opens only when enabled, a callback exists and there is at least one matching
        // bonus.
        if (state && squadBonusMatchModelCallback != null && matchedSquadBonus != null && matchedSquadBonus.Count > 0)
        {
            var window = ScreenController.Instance.Show<SelectSquadBonusPanel>();

            window.Init(matchedSquadBonus, squadBonusMatchModelCallback);
        }
    }

    private void UpdateUI()
    {
        if (selectedSuqadBonus == null)
        {
            UpdateUIState(false);
        }
        else
        {
            UpdateUIState(true);

            squadBonusMatchName.text = selectedSuqadBonus.Name;
            // Name and description share the colour of the bonus rarity.
            squadBonusMatchName.color = ResourcesManager.GetRarityColor(selectedSuqadBonus.Rarity);

            squadBonusMatchDescription.text = selectedSuqadBonus.Description;
            squadBonusMatchDescription.color = ResourcesManager.GetRarityColor(selectedSuqadBonus.Rarity);
        }
    }

    /// <summary>
    /// Name and description show together, and the placeholder message shows only while they are
    /// hidden.
    /// </summary>
    private void UpdateUIState(bool state)
    {
        squadBonusMatchName.gameObject.SetActive(state);
        squadBonusMatchDescription.gameObject.SetActive(state);
        squadBonusMatchMessageState.gameObject.SetActive(!state);
    }
}
