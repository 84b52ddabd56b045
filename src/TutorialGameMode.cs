/*
 * Tutorial variant of the game mode. After base initialisation it detaches the player snake's
 * movement updates. It also exposes steps that spawn two scripted enemies and a portal at placed
 * transforms, freeze or restore attacks and movement, and replace loot drops with a tutorial
 * container.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialGameMode : SimpleGameMode
{
    public Transform enemyPos1;
    public Transform enemyPos2;

    public Transform portalPos;

    public GameObject containerTutorial;

    public Callbacks.EmptyCallback containerCollected;

    public DamagableComponent destructable;

    public BaseActor firstEnemy;
    public BaseActor secondEnemy;

    /// <summary>
    /// Built once and reused, so RestoreAttacks removes the same instances that StopAttacks added.
    /// </summary>
    private List<AbilityEffectModel> noAttackEffects;
    /// <summary>
    /// Multiplies the movement delta: 1 moves normally and 0 freezes movement.
    /// </summary>
    float moveCoef = 1;
    public override void InitGame(IGameModeSetting _setting, CameraFolower _camerafolower)
    {
        base.InitGame(_setting, _camerafolower);
        MainSnake.UnassignMovementUpdates();
    }

    public void StopAttacks()
    {
        if(noAttackEffects == null)
        {
            noAttackEffects = new List<AbilityEffectModel>() {
                    new AbilityEffectModel(){
                        // Multiplies attack distance by 0, with a duration of -1.
                        ApplyerType = ActorModelCoeficientsApplpayerType.Multyply, coeficient = 0, CoeficientType = ActorModelCoeficientsType.AttackDistance, EffectDurationInSeconds = -1
                    }
                };
        }
        
        AddEffectsToAll(noAttackEffects);
    }

    /// <summary>
    /// Logs and returns if StopAttacks has never run.
    /// </summary>
    public void RestoreAttacks()
    {
        if (noAttackEffects == null)
        {
            Debug.LogError("tutorial has no noAttackEffects");
            return;
        }
        RemoveEffectsToAll(noAttackEffects);
    }

    public void StopSnakeMovements()
    {
        moveCoef = 0;
    }
    public void RestoreSnakeMovements()
    {
        moveCoef = 1;
    }

    /// <summary>
    /// Only movement callbacks are scaled; effects, round time and the per-second event still use
    /// the real delta.
    /// </summary>
    protected override void SendUpdateCallForMovements(float deltaTime)
    {
        base.SendUpdateCallForMovements(deltaTime * moveCoef);
    }

    /// <summary>
    /// Always places one tutorial container at the exact position and returns true, with no bounds
    /// check or ignore list, so SpawnGrantedLootInRadius places exactly the granted amount.
    /// </summary>
    public override bool SpawnLootAtLocalPosition(float _x, float _y, List<string> _ignoreList = null)
    {
        GameObject container = Instantiate(containerTutorial, actorsHolder);
        container.transform.position = new Vector3(_x, _y);

        return true;
    }

    /// <summary>
    /// Both scripted enemies get max health 1 and Player damage and attack groups, and both are
    /// registered as attackable. The second differs from the first in attack id, damage and attack
    /// angle.
    /// </summary>
    public void SpawnFirstEnemy()
    {
        GameObject enemyActor = Instantiate(ResourcesManager.GetActor(), enemyPos1.position, INITIAL_ROTATION, actorsHolder);
        firstEnemy = enemyActor.GetComponent<BaseActor>();
        firstEnemy.SetModel(new ActorModel
        {
            AttackNameId = -1,
            MaxHealth = 1,
            Damage = 0f,
            AttackDistance = 0,
            BodyAtlasId = "atl_banker_bodyM",
            HeadAtlasId = "atl_banker_headM",
            BodyAtlasPaletteSwapId = string.Empty,
            HeadAtlasPaletteSwapId = string.Empty,
            groupDamageId = AttackGroupId.Player,
            groupAttackId = AttackGroupId.Player
        });
        firstEnemy.AddToAttackableList();
    }

    public void SpawnSecondEnemy()
    {
        GameObject enemyActor = Instantiate(ResourcesManager.GetActor(), enemyPos2.position, INITIAL_ROTATION, actorsHolder);
        secondEnemy = enemyActor.GetComponent<BaseActor>();
        secondEnemy.SetModel(new ActorModel
        {
            AttackNameId = 1,
            MaxHealth = 1,
            Damage = -10000,
            AttackDistance = 0,
            AttackAngle = 180f,
            BodyAtlasId = "atl_banker_bodyM",
            HeadAtlasId = "atl_banker_headM",
            BodyAtlasPaletteSwapId = string.Empty,
            HeadAtlasPaletteSwapId = string.Empty,
            groupDamageId = AttackGroupId.Player,
            groupAttackId = AttackGroupId.Player
        });
        secondEnemy.AddToAttackableList();
    }

    /// <summary>
    /// Places the pooled finish portal at portalPos instead of at a spawn-zone point.
    /// </summary>
    public void SpawnPortal()
    {
        GameObject portalSpell = GameManager.Instance.GamePool.GetPullable("FinishPortalActor");
        portalSpell.transform.position = portalPos.position;
    }

    /// <summary>
    /// Every damagable group gets health 1 in the tutorial.
    /// </summary>
    public override float GetHealthBasedOnDamagableGroup(SpriteDamagableGroup _group)
    {
        return 1f;
    }
}
