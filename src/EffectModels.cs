/*
 * Tracks timed effects keyed by effect type and source. EffectController keeps active models in a
 * dictionary and reuses expired ones from a stack pool. It reports additions, refreshes, per-tick
 * updates and removals through its events. EffectModel counts down the remaining time and exposes
 * it as a fill fraction. Adding an effect that is already active restarts its timer instead of
 * creating a second one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectModel
{
    private string sourceId;
    private string effectType;
    private float effectDurationInSeconds;
    private float currentTimeInSeconds;
    private Sprite effectSprite;
    private bool active;
    private string uniqueiId;

    public string SourceId
    {
        get
        {
            return sourceId;
        }
    }

    /// <summary>
    /// Remaining time over total duration, falling from 1 to 0. At 2 of 4 seconds left it is 0.5; a
    /// zero or negative duration gives 1.
    /// </summary>
    public float FillAmount
    {
        get
        {
            float fillAmount = 1f;
            if (effectDurationInSeconds > 0)
            {
                fillAmount = currentTimeInSeconds / effectDurationInSeconds;
            }
            return fillAmount;
        }
    }

    /// <summary>
    /// Loaded lazily. CreateEffectModel clears it, so a pooled model reloads the sprite for its new
    /// type.
    /// </summary>
    public Sprite EffectSprite
    {
        get
        {
            if (effectSprite == null)
            {
                effectSprite = ResourcesManager.GetEffectSprite(effectType);
            }
            return effectSprite;
        }
    }

    public bool Active
    {
        get
        {
            return active;
        }
    }

    public string UniqueiId
    {
        get
        {
            return uniqueiId;
        }
    }

    /// <summary>
    /// Resets every field. It serves both new and reused models and also refreshes an existing one.
    /// </summary>
    public void CreateEffectModel(string _sourceId, string _effectType, float _effectDurationInSeconds)
    {
        sourceId = _sourceId;
        effectType = _effectType;
        effectDurationInSeconds = _effectDurationInSeconds;
        currentTimeInSeconds = _effectDurationInSeconds;
        active = true;
        uniqueiId = GetEffectUniqId(_sourceId, _effectType);
        effectSprite = null;
    }

    /// <summary>
    /// Clamps to 0 and deactivates once; further calls on an inactive model do nothing.
    /// </summary>
    public void Update(float deltaTimeInSeconds)
    {
        if (active)
        {
            currentTimeInSeconds -= deltaTimeInSeconds;
            if (currentTimeInSeconds <= 0)
            {
                currentTimeInSeconds = 0;
                active = false;
            }
        }
    }

    /// <summary>
    /// Key is type, underscore, source: source "s" with type "t" gives "t_s".
    /// </summary>
    public static string GetEffectUniqId(string _sourceId, string _effectType)
    {
        return string.Format("{0}_{1}", _effectType.ToString(), _sourceId);
    }
}

public class EffectController
{
    private Dictionary<string, EffectModel> activeEffects;
    private List<EffectModel> effectsToDestroy;
    private Stack<EffectModel> effectsPool;

    public event Callbacks.EffectModelCallback OnAddNewEffect;
    public event Callbacks.EffectModelCallback OnRemoveEffect;
    public event Callbacks.EffectModelCallback OnUpdateEffect;

    public EffectController()
    {
        activeEffects = new Dictionary<string, EffectModel>();
        effectsToDestroy = new List<EffectModel>(10);
        effectsPool = new Stack<EffectModel>(10);
    }

    /// <summary>
    /// An existing key is restarted in place and reported through OnUpdateEffect. A new key takes a
    /// pooled model when one is available and is reported through OnAddNewEffect.
    /// </summary>
    public void AddEffect(string _sourceId, string _effectType, float _effectDurationInSeconds)
    {
        EffectModel newEffect = null;
        string id = EffectModel.GetEffectUniqId(_sourceId, _effectType);
        if (activeEffects.ContainsKey(id))
        {
            newEffect = activeEffects[id];
            newEffect.CreateEffectModel(_sourceId, _effectType, _effectDurationInSeconds);

            if (OnUpdateEffect != null)
            {
                OnUpdateEffect(newEffect);
            }
        }
        else
        {
            if (effectsPool.Count > 0)
            {
                newEffect = effectsPool.Pop();
            }
            else
            {
                newEffect = new EffectModel();
            }

            newEffect.CreateEffectModel(_sourceId, _effectType, _effectDurationInSeconds);

            activeEffects.Add(newEffect.UniqueiId, newEffect);

            if (OnAddNewEffect != null)
            {
                OnAddNewEffect(newEffect);
            }
        }
    }

    public bool HasEffect(string _sourceId, string _effectType)
    {
        string id = EffectModel.GetEffectUniqId(_sourceId, _effectType);
        return activeEffects.ContainsKey(id);
    }

    public void RemoveUniqueEffect(string _sourceId, string _effectType)
    {
        string id = EffectModel.GetEffectUniqId(_sourceId, _effectType);
        RemoveEffect(id);
    }

    /// <summary>
    /// Expired effects are collected first and removed after the loop, because removing from a
    /// dictionary during enumeration throws. OnUpdateEffect still fires on the tick an effect
    /// expires, before OnRemoveEffect.
    /// </summary>
    public void UpdateAllEffects(float _deltaTimeInSeconds)
    {
        effectsToDestroy.Clear();
        foreach (KeyValuePair<string, EffectModel> item in activeEffects)
        {
            EffectModel effect = item.Value;
            effect.Update(_deltaTimeInSeconds);

            if (OnUpdateEffect != null)
            {
                OnUpdateEffect(effect);
            }

            if (effect.Active == false)
            {
                effectsToDestroy.Add(effect);
            }
        }

        for (int i = 0; i < effectsToDestroy.Count; i++)
        {
            RemoveEffect(effectsToDestroy[i].UniqueiId);
        }
    }

    /// <summary>
    /// Listeners see the effect before it leaves the dictionary. Anyone holding the model
    /// afterwards may see it reused by a later AddEffect.
    /// </summary>
    private void RemoveEffect(string _uniqueId)
    {
        if (activeEffects.ContainsKey(_uniqueId))
        {
            EffectModel effect = activeEffects[_uniqueId];

            if (OnRemoveEffect != null)
            {
                OnRemoveEffect(effect);
            }

            activeEffects.Remove(_uniqueId);
            effectsPool.Push(effect);
        }
    }
}
