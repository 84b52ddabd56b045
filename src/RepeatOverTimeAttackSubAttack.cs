/*
 * A standalone repeating effect. After Init it loops the sprite sequence and calls ApplyAction
 * after each pass. It then waits delayBetween, scaled by speedCoef. Meanwhile Update counts
 * elapsed time, and once totalDuration is exceeded it clears started and destroys the object. The
 * completion callback runs only if the loop exits after started goes false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RepeatOverTimeAttackSubAttack : MonoBehaviour
{
    [SerializeField] protected Image image;
    [SerializeField] protected Sprite[] AttacksSprites;
    [SerializeField] protected float[] AttacksTiming;
    protected Callbacks.EmptyCallback CompleteCallbackAction;
    protected Callbacks.EmptyCallback ApplyAction;
    
    [SerializeField] protected float speedCoef = 1f;
    [SerializeField] protected AudioClip soundToPlay;

    private float totalDuration;
    private float delayBetween;
    
    private float timePlayed;
    
    private bool started;
        
    public void Init(float _delayBetween, float _totalDuration, Callbacks.EmptyCallback applyAction, Callbacks.EmptyCallback completeCallback)
    {
        totalDuration = _totalDuration;
        delayBetween = _delayBetween;
        CompleteCallbackAction = completeCallback;
        ApplyAction = applyAction;
        // Activated first, because a coroutine cannot be started on an inactive object.
        gameObject.SetActive(true);
        started = true;
        StartCoroutine(StartSubAttackProcess());
    }

    protected IEnumerator StartSubAttackProcess()
    {
        // The flag is read only between full passes.
        while (started)
        {
            PlaySound();
            for (int i = 0; i < AttacksSprites.Length; i++)
            {
                image.overrideSprite = AttacksSprites[i];
                yield return new WaitForSeconds(AttacksTiming[i] * speedCoef);
            }

            if (ApplyAction != null)
            {
                ApplyAction.Invoke();
            }

            // Scaled like the frames, so 0.5 with a speedCoef of 2 waits 1 second.
            yield return new WaitForSeconds(delayBetween * speedCoef);

        }
        
        if (CompleteCallbackAction != null)
        {
            CompleteCallbackAction.Invoke();
        }
    }

    protected void Update()
    {
        if (!started)
        {
            return;
        }
        
        timePlayed += Time.deltaTime;

        // timePlayed is never reset and the object is destroyed here, so each instance runs one
        // Init.
        if (timePlayed > totalDuration)
        {
            started = false;
            Destroy(gameObject);
        }
    }
    
    protected virtual void PlaySound()
    {
        SoundsPlayer.Instance.PlaySound(soundToPlay);
    }
}
