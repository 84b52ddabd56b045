/*
 * Pause menu: continue resumes the game mode and closes the panel, settings opens a settings panel
 * over it, and the input back button acts as continue.
 */
using UnityEngine;

public class PausePanel : BasePanel
{
    public void OnContionueButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        GameManager.Instance.GameMode.ContinueGame();
        Close();
    }

    public void OnSettingsButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<SettingsMenuPanel>(false);
    }

    public override void CloseByInputButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        OnContionueButtonClick();
    }
}
