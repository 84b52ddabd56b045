/*
 * Tracks an object's health and drives its health bar, hit effect sprites and death callback.
 * Damage and model updates change only WantedHealtAmount, the target value. Update then eases
 * CurrentHealtAmount, the displayed value, toward it each frame, and the CurrentHealtAmount setter
 * recolours the slider and restarts the show timer. Init must run before damage is applied: it
 * sets the maximum, resets the destroyed flag and stores the callback that ApplyHealthChageEffect
 * fires once the target reaches zero or less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthComponent : MonoBehaviour
{
  [SerializeField]
  private Slider slider;

  [SerializeField]
  private AudioClip hitSound;

  /// <summary>
  /// Displayed value that trails WantedHealtAmount. Write it through CurrentHealtAmount so the
  /// slider and timer stay in step.
  /// </summary>
  private float _currentHealthAmount;
  public float InitialHealtAmount;
  /// <summary>
  /// Target health. Destroyed, ReceiveDamage and the dead check all read this, not the eased value.
  /// </summary>
  public float WantedHealtAmount;

  [SerializeField]
  private Image effectImmage;

  [SerializeField]
  private float timeToShowSlider = 2;

  private Callbacks.DeadCallback DestroyedEvent;
  public Callbacks.DamageReceivedCallback healthChangedEvent;

  private bool destroyed;

  private float timeToShowLeft;

  /// <summary>
  /// Bar colour thresholds are fractions of slider.maxValue: 70/100 = 0.7 is green, 50/100 = 0.5 is
  /// yellow and 33/100 = 0.33 is red, because both tests are strict.
  /// </summary>
  public float CurrentHealtAmount
  {
    get
    {
      return this._currentHealthAmount;
    }
    set
    {
      this._currentHealthAmount = value;
      if (slider != null)
      {
        slider.value = value;
        if (sliderImage != null)
        {
          if (slider.value / slider.maxValue > 0.66f)
          {
            sliderImage.color = color100;
          }
          else if (slider.value / slider.maxValue > 0.33f)
          {
            sliderImage.color = color66;
          }
          else
          {
            sliderImage.color = color33;
          } 
        }
      }
      // The model keeps the target health, not the eased bar value, so a model update does not
      // undo a fresh hit.
      if (modelComponent != null)
      {
        modelComponent.UpdateCurrentHealth(WantedHealtAmount);
      }
      // Each write restarts the visible countdown that Update runs while the object is not
      // damaged.
      timeToShowLeft = timeToShowSlider;
    }
  }

  public float CurrentSliderValue
  {
    get
    {
      return slider.value;
    }
  }

  public bool Destroyed
  {
    get
    {
      // Zero counts, as it does for the dead callback.
      return WantedHealtAmount <= 0;
    }
  }

  /// <summary>
  /// Compares the eased value, so the bar stays shown until the displayed health climbs back to the
  /// maximum.
  /// </summary>
  public bool Damaged
  {
    get
    {
      return _currentHealthAmount < InitialHealtAmount;
    }
  }

  private ModelHolderComponent modelComponent;
  private Coroutine imageShowerCoroutine;

  private readonly Color color100 = Color.green;
  private readonly Color color66 = Color.yellow;
  private readonly Color color33 = Color.red;


  private Image sliderImage;

  void OnDestroy()
  {
      if (this.modelComponent != null)
      {
          this.modelComponent.ModelUpdatedEvent -= this.OnModelUpdated;
      }
  }

  void Awake()
  {
    if (slider != null)
    {
      this.sliderImage = slider.fillRect.GetComponent<Image>();
    }

    this.modelComponent = GetComponent<ModelHolderComponent>();

    if (this.modelComponent != null)
    {
      this.modelComponent.ModelUpdatedEvent += this.OnModelUpdated;
    }
  }

  private void Start()
  {
    BaseFieldComponent component = GetComponent<BaseFieldComponent>();
    if (component != null)
    {
      this.Init(InitialHealtAmount, new Callbacks.DeadCallback(component.DestroyThis));
    }
    if (effectImmage != null)
    {
      effectImmage.gameObject.SetActive(false);
    }
  }

  private bool neverShow;

  /// <summary>
  /// Applies health pushed from the model. The effect gets the signed gap, so current 80 and wanted
  /// 60 play the decrease animation with -20.
  /// </summary>
  public void UpdateHealth(float currentHealth, float maxHealth)
  {
    InitialHealtAmount = maxHealth;
    WantedHealtAmount = currentHealth;
    if (slider != null)
    {
      slider.maxValue = InitialHealtAmount;
    }


    // Integer truncation ignores sub-unit changes: 59.2 to 59.9 triggers no effect.
    if ((int)WantedHealtAmount != (int)CurrentHealtAmount)
    {
      ApplyHealthChageEffect(WantedHealtAmount - CurrentHealtAmount);
    }


    if (timeToShowLeft < 0)
    {
      HideSlider();
    }
  }

  /// <summary>
  /// Sets max, target and display to the same value, then forces the slider to match.
  /// </summary>
  public void Init(float _initialHealth, Callbacks.DeadCallback _destroyed)
  {
    InitialHealtAmount = _initialHealth;
    WantedHealtAmount = InitialHealtAmount;
    CurrentHealtAmount = InitialHealtAmount;
    destroyed = false;
    DestroyedEvent = _destroyed;

    if (slider != null)
    {
      slider.minValue = 0;
      slider.maxValue = InitialHealtAmount;
      slider.value = InitialHealtAmount;
    }
    // Set after the CurrentHealtAmount write, which had started the countdown. Without this the
    // bar would flash for timeToShowSlider seconds on spawn.
    timeToShowLeft = -1;
    HideSlider();
  }

  public void ShowSlider()
  {
    if (neverShow)
      return;

    if (slider == null)
    {
      Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", this.gameObject.name);
      return;
    }
    slider.gameObject.SetActive(true);
  }

  public void HideSliderForever()
  {
    neverShow = true;
    HideSlider();
  }

  public void HideSlider()
  {
    if (slider == null)
    {
      Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", this.gameObject.name);
      return;
    }
    slider.gameObject.SetActive(false);
  }

  public void Disable()
  {
    HideSlider();
    this.enabled = false;
  }

  /// <summary>
  /// Positive values heal, negative values damage. Calls after death are ignored until Init resets
  /// the flag.
  /// </summary>
  public void ReceiveDamage(float _damage,bool _critical, BaseActor _attacker)
  {
    if (destroyed)
      return;

    // Clamped only at the top, so overkill can push the target below zero. Destroyed and the dead
    // check use <= 0, so that is still death.
    WantedHealtAmount = Mathf.Min(WantedHealtAmount + _damage, InitialHealtAmount);
    if (modelComponent != null)
    {
      modelComponent.UpdateCurrentHealth(WantedHealtAmount);
    }

    // The event's first argument is a ratio: 150 of 200 gives 0.75.
    if ((int)WantedHealtAmount != (int)CurrentHealtAmount)
    {
      ApplyHealthChageEffect(_damage);
      if (healthChangedEvent != null)
      {
        healthChangedEvent(WantedHealtAmount/InitialHealtAmount,_critical, _damage, _attacker);
      }
    }
  }

  /// <summary>
  /// A ±0.01 dead zone keeps tiny changes from playing either animation. Only decreases play
  /// hitSound.
  /// </summary>
  private void ApplyHealthChageEffect(float _damage)
  {
    if (GameManager.Instance != null)
    {
      if (_damage > 0.01f)
      {
        ShowInfualnce(GameManager.Instance.increaseHealthAnimation);
      }
      else if (_damage < -0.01f)
      {
        ShowInfualnce(GameManager.Instance.decreaseHealthAnimation);
        if (hitSound != null)
        {
          SoundsPlayer.Instance.PlaySound(hitSound);
        }
      }
    }
    // destroyed stops later ReceiveDamage calls, so the dead callback fires once per Init through
    // that path.
    if (WantedHealtAmount <= 0)
    {
      destroyed = true;
      if (DestroyedEvent != null)
      {
        DestroyedEvent(DeadReason.OutOfHealth);
      }
      HideSlider();
    }
  }

  /// <summary>
  /// Restarting stops any running sequence first, so a new hit replaces the old animation.
  /// </summary>
  public void ShowInfualnce(List<Sprite> _showImageQueue)
  {
    if (effectImmage == null)
      return;

    if (imageShowerCoroutine != null)
    {
      StopCoroutine(imageShowerCoroutine);
    }
    imageShowerCoroutine = StartCoroutine(EShowQueue(_showImageQueue));
  }

  /// <summary>
  /// Each sprite shows for 0.1 s, so a five-frame list lasts 0.5 s before the image is cleared and
  /// hidden.
  /// </summary>
  private IEnumerator EShowQueue(List<Sprite> _showImageQueue)
  {
    effectImmage.gameObject.SetActive(true);
    foreach (Sprite step in _showImageQueue)
    {
      effectImmage.overrideSprite = step;
      yield return new WaitForSeconds(0.1f);
    }
    effectImmage.overrideSprite = null;
    effectImmage.gameObject.SetActive(false);
    imageShowerCoroutine = null;
  }
  
  private void OnModelUpdated(ActorModel newModel)
  {
    this.UpdateHealth(newModel.CurrentHealth, newModel.MaxHealth);
  }

    /// <summary>
    /// These early returns also skip the easing at the end. The displayed value only moves while a
    /// slider is set and showing is allowed.
    /// </summary>
    private void Update()
  {
    if (slider == null)
    {
      Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", this.gameObject.name);
      return;
    }

    if (neverShow)
      return;

    // When not damaged, the bar shows only while the countdown started by the setter lasts. When
    // damaged, it stays visible.
    if (!Damaged)
    {
      if (timeToShowLeft > 0)
      {
        timeToShowLeft -= Time.deltaTime;

        if (timeToShowLeft > 0)
        {
          if (!slider.gameObject.activeInHierarchy)
          {
            ShowSlider();
          }
        }
        else
        {
          HideSlider();
          timeToShowLeft = -1;
        }  
      }
    }
    else
    {
      if (!slider.gameObject.activeInHierarchy)
      {
        ShowSlider();
      }
    }

      if ((int)WantedHealtAmount == (int)CurrentHealtAmount)
    {
      return;
    }
    // Moves a fraction deltaTime*20 of the gap each frame: at 0.02 s that is 0.4, so 100 toward 60
    // becomes 84, then 68.
    CurrentHealtAmount = Mathf.Lerp(CurrentHealtAmount, WantedHealtAmount, Time.deltaTime * 20);
  }
}
