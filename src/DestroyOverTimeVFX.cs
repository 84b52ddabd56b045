using UnityEngine;

public class DestroyOverTimeVFX : MonoBehaviour
{

    public float delay = 1;

    float timeLeft;

    // Use this for initialization
    void Start()
    {
        UpdateTimeLeft(delay);
    }

    /// <summary>
    /// Restarts the countdown from the new value.
    /// </summary>
    public void UpdateTimeLeft(float newValue)
    {
        timeLeft = newValue;
    }

    // Update is called once per frame
    void Update()
    {
        timeLeft -= Time.deltaTime;

        if (timeLeft < 0)
        {
            Destroy(gameObject);
        }
    }
}
