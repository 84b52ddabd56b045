/*
 * Plays a pooled flipbook effect: it cycles the sprites over lifetime seconds for loops rounds,
 * then runs an optional callback and returns itself to the pool under its object name. The
 * four-argument overload also binds the effect to an actor, so the effect ends early when that
 * actor is destroyed.
 */
using static Callbacks;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class DestroyedObjectLootFieldComponent : BaseFieldComponent
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected Sprite[] sprites;
    [SerializeField]
    protected float lifetime;
    private EmptyCallback compliteCallbackEvent;
    private BaseActor actorApplyed;
    private Coroutine imageShowerCoroutine;

    [SerializeField]
    protected int loops = 1;

    public void ShowAtPosition(Vector2 _newPosition)
    {
        // Without sprites the delay in ShowImages would divide by zero, so an error is logged and
        // nothing is shown.
        if (sprites == null || sprites.Length == 0)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Scenes, new object[]
            {
                "incorrect setup DestroyedObjectLootFieldComponent " + gameObject.name
            });
            return;
        }

        this.cachedTr.position = _newPosition;
        this.imageShowerCoroutine = StartCoroutine(ShowImages());
    }

    public void ShowAtPosition(Vector2 _newPosition, float _timetoShow, EmptyCallback _onCompliteCallback, BaseActor _actorApplyed)
    {
        // lifetime is set before ShowAtPosition starts the coroutine, which reads it for the frame
        // delay.
        this.lifetime = _timetoShow;
        ShowAtPosition(_newPosition);
        this.compliteCallbackEvent = _onCompliteCallback;
        this.actorApplyed = _actorApplyed;
        // The handler is removed again in TargetDestroyed or CompliteProcess, so a pooled effect
        // does not keep listening to an old actor.
        this.actorApplyed.Destroyed += TargetDestroyed;
    }

    private void TargetDestroyed(BaseActor actor, DeadReason reason)
    {
        if (this.imageShowerCoroutine != null)
            StopCoroutine(this.imageShowerCoroutine);

        this.actorApplyed.Destroyed -= TargetDestroyed;
        CompliteProcess();
    }

    protected IEnumerator ShowImages()
    {
        // Example: lifetime 1, 5 sprites and 2 loops give 0.1 s per frame across 10 frames.
        var delay = lifetime / sprites.Length / loops;

        for (var loopIndex = 0; loopIndex < this.loops; loopIndex++)
        {
            for (var i = 0; i < sprites.Length; i++)
            {
                image.overrideSprite = sprites[i];
                yield return new WaitForSeconds(delay);
            }   
        }

        CompliteProcess();
    }

    private void CompliteProcess()
    {
        if (compliteCallbackEvent != null)
            compliteCallbackEvent();

        if (this.actorApplyed != null)
        {
            this.actorApplyed.Destroyed -= TargetDestroyed;
            this.actorApplyed = null;
        }

        // The pool key is the object's name, so a pooled instance must keep the name it was
        // created under.
        GameManager.Instance.GamePool.ReturnPoolable(this.gameObject.name, this.gameObject);
        this.compliteCallbackEvent = null;
    }
}
