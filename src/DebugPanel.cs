/*
 * Debug panel that reads and writes global PublicVariables settings. It can also add every actor
 * to the player data, or wipe PlayerPrefs and quit.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DebugPanel : BasePanel {

    [SerializeField] TextMeshProUGUI maxActorsInSnake;
    [SerializeField] Toggle showDebudButtons;

    public override void Show()
    {
        base.Show();
        maxActorsInSnake.text = PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE.ToString();
        showDebudButtons.isOn = PublicVariables.ShowDebugButtons;
    }

    public void OnResetProgress()
    {
        // All PlayerPrefs keys are deleted and saved, then the app quits, so the next launch
        // starts with empty prefs.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Application.Quit();
    }

    public void OnAddAllActorsButton()
    {
        PlayerData.Instance.DataModel.DebugInitialization();
    }

    public void OnChangeMaxActorsInSnake(int delta)
    {
        // The delta from the button is added as given. For example, 5 with -1 gives 4.
        PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE += delta;
        maxActorsInSnake.text = PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE.ToString();
    }

    public void OnShowDebugButtons ()
    {        
        PublicVariables.ShowDebugButtons = showDebudButtons.isOn;
    }
}
