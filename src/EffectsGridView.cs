/*
 * Mirrors the effect controller's effects as a pool of EffectElementView icons. Init must run
 * first: it builds the pool and subscribes to the add, remove and update events. Those events take
 * views from the pool or return them, and a map from each effect model to the view showing it is
 * kept up to date. Views are never destroyed, only hidden and pushed back on the stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsGridView : MonoBehaviour
{
    /// <summary>
    /// Extra clones made in Init; together with the template itself, the pool starts with nine
    /// views.
    /// </summary>
    private const int ELEMENTS_INIT_ON_START = 8;
    
    [SerializeField]
    private GameObject effectElement;

    [SerializeField]
    private RectTransform rootRectTransform;

    private Dictionary<EffectModel, EffectElementView> activeEffects;

    private Stack<EffectElementView> poolEffects;


    private EffectController effectController;

    public void Init()
    {
        effectController = GameManager.Instance.GameMode.EffectController;

        activeEffects = new Dictionary<EffectModel, EffectElementView>();
        poolEffects = new Stack<EffectElementView>();

        CloneEffectsElementView();
        effectController.OnAddNewEffect += OnAddNewEffect;
        effectController.OnRemoveEffect += OnRemoveEffect;
        effectController.OnUpdateEffect += OnUpdateEffect;
    }

    void OnDestroy()
    {
        // effectController is null only if Init never ran, and in that case nothing was
        // subscribed.
        if (effectController != null)
        {

            effectController.OnAddNewEffect -= OnAddNewEffect;
            effectController.OnRemoveEffect -= OnRemoveEffect;
            effectController.OnUpdateEffect -= OnUpdateEffect;
        }
    }

    private void OnAddNewEffect(EffectModel _effectModel)
    {
        ActivateEffect(_effectModel);
    }

    private void OnRemoveEffect(EffectModel _effectModel)
    {
        DeactivateEffect(_effectModel);
    }

    private void OnUpdateEffect(EffectModel _effectModel)
    {
        UpdateEffect(_effectModel);
    }

    public void ActivateEffect(EffectModel _effectModel)
    {
        // The pool grows by one clone when it is empty, so any number of effects can be shown at
        // once.
        if (poolEffects.Count == 0)
        {
            CloneEffectView();
        }

        EffectElementView effect = poolEffects.Pop();
        effect.CreateEffect(_effectModel);

        // Dictionary.Add throws if the same model is already active.
        activeEffects.Add(_effectModel, effect);
    }

    public void DeactivateEffect(EffectModel _effectModel)
    {
        // Removing or updating a model that has no view is ignored.
        if (activeEffects.ContainsKey(_effectModel))
        {
            EffectElementView effect = activeEffects[_effectModel];
            activeEffects.Remove(_effectModel);
            BackToPool(effect);
        }
    }

    public void UpdateEffect(EffectModel _effectModel)
    {
        if (activeEffects.ContainsKey(_effectModel))
        {

            activeEffects[_effectModel].UpdateEffect(_effectModel);
        }
    }

    private void CloneEffectsElementView()
    {
        // The template object is pooled and used as a view too, not only cloned.
        EffectElementView effect = effectElement.GetComponent<EffectElementView>();
        BackToPool(effect);
        for (int index = 0; index < ELEMENTS_INIT_ON_START; index++)
        {
            CloneEffectView();
        }
    }

    private void CloneEffectView()
    {
        // Clones are parented under rootRectTransform, and each is hidden as it enters the pool.
        GameObject newEffectGameObject = Instantiate<GameObject>(effectElement, rootRectTransform);
        EffectElementView effect = newEffectGameObject.GetComponent<EffectElementView>();
        BackToPool(effect);
    }

    void BackToPool(EffectElementView _effectElementView)
    {
        _effectElementView.DestroyEffect();
        poolEffects.Push(_effectElementView);
    }
}
