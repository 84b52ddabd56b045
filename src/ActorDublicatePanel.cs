/*
 * Shows a popup for new duplicate copies of a character. Below max level, it counts the duplicates
 * up toward the next level; at max level, it turns them into cash. Init fills the texts and
 * textures, chooses an animator trigger and hooks a state callback. When the animator enters that
 * state, a coroutine finishes the display and closes the panel.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class ActorDublicatePanel : BasePanel
{
  private const int STATE_MACHINE_BEHAVIOUR_CALLBACK_ADD_DUBLICATES_ID = 1;
  private const int STATE_MACHINE_BEHAVIOUR_CALLBACK_ADD_CASH_ID = 2;
  [SerializeField] private Animator animator;
  [SerializeField] private TextMeshProUGUI characterNameText;
  [SerializeField] private TextMeshProUGUI characterJobText;
  [SerializeField] private CharacterLevelView characterLevelView;
  [SerializeField] private TextMeshProUGUI characterDublicatesText;
  [SerializeField] private TextMeshProUGUI characterRewardText;
  [SerializeField] private MaterilaKeySetter leftActorView;
  [SerializeField] private MaterilaKeySetter rightActorView;
  public Button OkButton;
  
  private CharacterModel characterModel;
  private int newDublicatesCount;

  /// <summary>
  /// Returns this so the caller can chain the call. The level view shows characterModel.Level + 1.
  /// </summary>
  public ActorDublicatePanel Init(CharacterModel _characterModel, int _newDublicatesCount)
  {
    characterModel = _characterModel;
    newDublicatesCount = _newDublicatesCount;

    characterNameText.text = characterModel.SettingsActorModel.GetName();
    characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);
    
    characterJobText.text = characterModel.SettingsActorModel.GetJobName();
    characterJobText.color = Color.white;

    leftActorView.SetNewTextures(characterModel.SettingsActorModel);
    rightActorView.SetNewTextures(characterModel.SettingsActorModel);

    bool _charMaxLevelReached = _characterModel.MaxLevelReached();
    characterLevelView.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
    characterLevelView.Level = characterModel.Level + 1;
    characterDublicatesText.text = string.Format("+{0}", _newDublicatesCount);
    
    if (_charMaxLevelReached)
    {
        characterLevelView.CurrentDublicates = characterModel.DublicatesCount();
        // Each surplus duplicate sells for SellPrice, so 3 new duplicates at 50 each give 150.
        characterRewardText.text = (_newDublicatesCount * characterModel.SettingsActorModel.SellPrice).ToString();

        animator.SetTrigger("ShowAddCash");
                
        // If the animator has no such behaviour, no callback is set, and the panel closes only
        // when Close is called elsewhere, as in OnCloseClick.
        var stateCallback = animator.GetBehaviour<StateCallbackAddCash>();
        if (stateCallback != null)
        {
            StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent = new StateMachineBehaviourCallbackEvent();
            stateMachineBehaviourCallbackEvent.SetOnStateEnter(OnShowCashFinish);
            stateCallback.stateMachineBehaviourCallbackEvent = stateMachineBehaviourCallbackEvent;
        }
    }
    else
    {
        // Starts the counter at the count before this award: with 7 owned and 2 new, it shows 5,
        // and the coroutine then counts up to 7.
        characterLevelView.CurrentDublicates = characterModel.DublicatesCount() - newDublicatesCount;

        animator.SetTrigger("ShowAddDublicates");

        var stateCallback = animator.GetBehaviour<StateCallbackAddDublicates>();
        if (stateCallback != null)
        {
            StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent = new StateMachineBehaviourCallbackEvent();
            stateMachineBehaviourCallbackEvent.SetOnStateEnter(OnShowdDublicatesFinish);
            stateCallback.stateMachineBehaviourCallbackEvent = stateMachineBehaviourCallbackEvent;
        }
    }

    return this;
  }

  public void OnShowdDublicatesFinish()
  {
      StartCoroutine(OnShowdDublicatesFinishEnumerator());
  }

  public IEnumerator OnShowdDublicatesFinishEnumerator()
  {
      // Waits one frame before the first update.
      yield return null;

      WaitForSeconds delay = new WaitForSeconds(0.2f);
      // Runs newDublicatesCount + 1 steps, 0.2 s apart, so the last step reaches the full count.
      // With 7 owned and 2 new, it shows 5, 6 and 7.
      for (int i = 0; i < newDublicatesCount + 1; i++)
      {
          characterLevelView.CurrentDublicates = characterModel.DublicatesCount() - newDublicatesCount + i;
          yield return delay;
      }

      yield return new WaitForSeconds(1f);
      Close();
  }


  public void OnShowCashFinish()
  {
      StartCoroutine(OnShowCashFinishEnumerator());
  }

  /// <summary>
  /// Keeps the cash result on screen for one second, then closes.
  /// </summary>
  public IEnumerator OnShowCashFinishEnumerator()
  {
      yield return new WaitForSeconds(1f);
      Close();
  }

  public void OnCloseClick()
  {
    SoundsPlayer.Instance.OnButtonClick();
    Close();
  }
}
