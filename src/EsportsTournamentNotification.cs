/*
 * Shows a tournament button while e-sport tournaments are pending, checking at most once every
 * tournamentRefreshRate seconds, and opens the e-sport panel on its latest finished tournament
 * when pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EsportsTournamentNotification : MonoBehaviour
{
    public Button tournamentButton;
    public float tournamentRefreshRate = 1f;

    /// <summary>
    /// MinValue makes the first Update check at once.
    /// </summary>
    private DateTime refreshTime = DateTime.MinValue;

    void Update()
    {
        if (DateTime.UtcNow > refreshTime)
        {
            tournamentButton.gameObject.SetActive(PlayerData.Instance.DataModel.ESports.GetNumberPendingTournaments() > 0);
            refreshTime = DateTime.UtcNow.AddSeconds(tournamentRefreshRate);
        }
    }

    public void OnTournamentButtonPressed()
    {
        ScreenController.Instance.Show<ESportPanelNew>(true).Init(true);
    }

}
