/*
 * Destroys its GameObject once a countdown drops below zero; Start seeds it from delay and
 * UpdateTimeLeft can reset it at any time.
 */
using UnityEngine;

public class DestroyOverTime : MonoBehaviour
{
    public float delay = 1;

    float timeLeft;

    void Start()
    {
        UpdateTimeLeft(delay);
    }
    public void UpdateTimeLeft(float newValue)
    {
        timeLeft = newValue;
    }

    // Update is called once per frame
    void Update()
    {
        timeLeft -= Time.deltaTime;

        if (timeLeft < 0)
            Destroy(gameObject);
    }
}
