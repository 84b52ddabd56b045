/*
 * Boss actor that stays out of the damagable list while the minions it spawns are alive, then
 * opens itself to damage. On death it either ends the game or asks the game mode for the next
 * named boss. Init places the boss and spawns minions, and each minion death counts down
 * minionsLeft. The health component's death callback leads into BossDestroyed. Subclasses override
 * the enable, disable and destroy hooks to add animations and delays.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBoss : BaseActor
{
    [SerializeField]
    List<int> MinionsSquadId;
    [SerializeField] private string NextBossName;
    [SerializeField] protected float BossHealth = 250;
    [SerializeField] private List<Transform> SupportedMinionsPosition = new List<Transform>();
    
    private int minionsLeft;

    public bool LastBossInQueue
    {
        // True only for an empty NextBossName; a null name does not count as last.
        get { return string.Empty.Equals(NextBossName); }
    }

    protected RadarMarker radarMarker;

    protected override void Awake()
    {
        base.Awake();
        HealthComponent.Init(BossHealth, BossDestroyed);
    }

    protected virtual void Start()
    {
        DisableDamagable();
    }

    public virtual void Init(Vector2 _position)
    {
        Transform.position = _position;
        // The assignment leaves z at 0, then z is set to the y value, e.g. (100, 40) becomes (100,
        // 40, 40).
        Transform.position += new Vector3(0,0, _position.y);
        CreateMinions();
        IsHead = true;
    }

    protected virtual void DisableDamagable(bool last = false)
    {
        if (last)
        {
            HealthComponent.HideSliderForever();
        }
        else
        {
            HealthComponent.HideSlider();
        }

        // Removing the damagable from the list and freezing damage keeps the boss from being
        // targeted or hurt.
        damagableComponent.RemoveFromList();
        damagableComponent.DamageFreezed = true;
    }

    protected virtual void EnableDamagable()
    {
        if (HealthComponent.Destroyed)
        {
            return;
        }
        HealthComponent.ShowSlider();
        damagableComponent.AddToList();
        damagableComponent.DamageFreezed = false;
    }

    protected virtual void CreateMinions()
    {
        foreach (var minionPosition in SupportedMinionsPosition)
        {
            // The integer Range excludes its upper bound, so every squad id in the list can be
            // picked; the list must not be empty.
            GameManager.Instance.GameMode.AddSnake<MinionAISnake>(MinionsSquadId[UnityEngine.Random.Range(0, MinionsSquadId.Count)], minionPosition.position,OnMinionDeadEvent);
        }

        minionsLeft = SupportedMinionsPosition.Count;
    }
    protected virtual void OnMinionDeadEvent(BaseSnake _deadSnake, DeadReason _reason)
    {
        // Pre-decrement: with 3 minions, the third death brings the count to 0 and opens the boss;
        // earlier deaths reapply the disabled state.
        if (--minionsLeft <= 0)
        {
            EnableDamagable();
        }
        else
        {
            DisableDamagable();
        }
    }

    protected virtual void BossDestroyed(DeadReason _reason)
    {
        DestroyBoss(_reason);
        if (LastBossInQueue)
        {
            EventsSystem.ProccessEvent(new BossDefeatedEvent());
            GameManager.Instance.CompliteGame();
        }
        else
        {
            GameManager.Instance.GameMode.AddBoss(NextBossName);
        }
    }

    public void SetRadarmarker(RadarMarker marker)
    {
        radarMarker = marker;
    }

    public virtual bool DestroyBoss(DeadReason _reason)
    {
        return DestroyThis(_reason);
    }

    
    public override bool DestroyThis(DeadReason _reason)
    {
        // Deaths for any reason other than OutOfHealth leave the boss in place and return true.
        if (_reason != DeadReason.OutOfHealth)
        {
            return true;
        }
        
        Destroy(gameObject);
        UnassignUpdatedModelEvent();
        Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "BOSS destroyed");
        return false;
    }
}
