/*
 * A pooled, damageable wall segment for a boss fight, reset through Init rather than created anew.
 * Init re-enables its sprite and collider, sets up health with DestroyThis as the death handler,
 * registers with the damagable list and subscribes to damage. DestroyThis undoes all of that,
 * notifies the caller once and returns the object to the pool one second later. Each hit spawns a
 * pooled paper effect at the wall.
 */
using System.Collections;
using UnityEngine;

public class BossWallComponent : SpriteDamagable
{
    public int index;

    public void Init(Callbacks.BaseFieldComponentDeadCallback onDestroyCallback, int _index, float _health)
    {
        ImageToShow.enabled = true;
        collider2d.enabled = true;
        
        healthComponent.Init(_health, DestroyThis);
        // Shows the full-health image for the new health value.
        OnHealthChanged(1, false, 0f, null);
        
        damagable.AddToList();
        DestroyedEvent += onDestroyCallback;
        index = _index;

        damagable.DamageReceivedEvent += OnDamageReceived;
    }

    private void OnDamageReceived(float _damage)
    {
        GameObject go = GameManager.Instance.GamePool.GetPullable("OFFICE_BOSS_PAPER_FX");
        go.transform.SetParent(this.cachedTr.parent);
        go.transform.position = cachedTr.position;
        // Gives the effect the key it was fetched with; this class's own pool return passes
        // gameObject.name as the key.
        go.gameObject.name = "OFFICE_BOSS_PAPER_FX";
    }

    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
        {
            DestroyedEvent(this, _reason);
            // Cleared so the next Init starts with only its own callback.
            DestroyedEvent = null;
        }
        
        ImageToShow.enabled = false;
        collider2d.enabled = false;
        damagable.RemoveFromList();
        damagable.DamageReceivedEvent -= OnDamageReceived;
        // Returns the wall to the pool after one second; the base DestroyThis is not called, so
        // the GameObject survives for reuse.
        StartCoroutine(BackToPullOverTime(1f));
    }

    IEnumerator BackToPullOverTime(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameManager.Instance.GamePool.ReturnPoolable(this.gameObject.name, this.gameObject);
    }
}
