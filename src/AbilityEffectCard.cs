/*
 * Shows one ability effect as a countdown card. Init labels it with the coefficient type and sets
 * the slider range to the effect duration, and Update drains the slider each frame and destroys
 * the card's GameObject once under 0.1 seconds remain.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityEffectCard : MonoBehaviour
{
    [SerializeField]
    private Image background;
    [SerializeField]
    private Slider cooldown;
    [SerializeField]
    private TextMeshProUGUI description;

    private AbilityEffectModel	model;
    private float timeLeft;
    
    public void Init(AbilityEffectModel modelToSet)
    {
        model = modelToSet;
        description.text = model.CoeficientType.ToString();
        timeLeft = model.EffectDurationInSeconds;
        cooldown.minValue = 0;
        cooldown.maxValue = model.EffectDurationInSeconds;

        // A negative duration turns off Update and shows an empty slider on a 0 to 1 range, so the
        // card stays until SelfDestroy is called.
        if (timeLeft < 0)
        {
            enabled = false;
            cooldown.maxValue = 1.0f;
            cooldown.value = 0;
        }
    }

    private void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            cooldown.value = timeLeft;
            if (timeLeft < 0.1f)
                SelfDestroy();
        }
    }
    
    public void SelfDestroy()
    {
        Destroy(gameObject);
    }
}
