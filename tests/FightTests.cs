/*
 * Drives the battle code frame by frame. Helpers build a GameManager with its pools, actors from
 * the shipped settings, chains of them, map pieces and abilities. The tests then hand in hits,
 * collisions and triggers directly and assert on health, chain order and round stats. The last
 * four tests start a full round through BattleTests and steer the main squad with simulated arrow
 * keys. The manager field is set by Battle or taken from GameManager.Instance, so it must be set
 * before Actor or Squad is called. The touching set lets ReportContacts report each contact once
 * until the two part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight: attacks, damage, deaths in a chain, abilities, pickups and obstacles. The battle
/// objects are set up as the battle scene and the actor prefab hold them; contacts are handed in as
/// the engine would.
/// </summary>
public class FightTests : GameTest
{
    /// <summary>
    /// Set by Battle, or by the round tests from GameManager.Instance; Actor and Squad read its
    /// GameMode.
    /// </summary>
    private GameManager manager;

    /// <summary>The battle scene's GameManager, with its pool and damagable list as a round start leaves them.</summary>
    private void Battle()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        PlayerData.Instance.LoginToPlayfab(null, null);
        new GameObject("SoundsPlayer").AddComponent<SoundsPlayer>();
        new GameObject("InputManager").AddComponent<InputManager>();
        manager = new GameObject("GameManager").AddComponent<GameManager>();
        // A frame passes before the holder and pools are set, so these assignments come after
        // whatever the new components do on their first frame.
        EngineLoop.Frame();
        manager.DamagablesHolder = new DamagablesHolder(null);
        manager.GamePool.InitAttackById(1);
        // Pools the two effects the tests look for by name; LootCollectedVFX is expected to be
        // found after a coin pickup.
        manager.GamePool.InitCollectableByName("DamagableDestroyedVFX");
        manager.GamePool.InitCollectableByName("LootCollectedVFX");
    }

    /// <summary>An actor as the actor prefab holds it, with its level 0 model from the shipped settings.</summary>
    private BaseActor Actor(string id, bool enemy)
    {
        var go = new GameObject(id) { tag = "Player" };
        // Kept inactive while components are added, so Unity runs none of their startup until the
        // wiring below is done.
        go.SetActive(false);
        go.transform.SetParent(manager.GameMode.ActorsHolder, false);
        go.AddComponent<BoxCollider2D>();
        ModelHolderComponent holder = go.AddComponent<ModelHolderComponent>();
        go.AddComponent<DamagableComponent>();
        // The BaseActor is fetched from the object once AttackableComponent is added; it is not
        // added by this helper.
        BaseActor actor = go.AddComponent<AttackableComponent>().GetComponent<BaseActor>();
        // The prefab wires these to the actor's own components.
        holder.BaseActor = actor;
        // Removes the child objects with these three names before activation; transform.Find gives
        // null for a missing name, so each must exist or this throws.
        foreach (string field in new[] { "BaseActor", "damagableComponent", "attackableComponent" })
        {
            Object.DestroyImmediate(go.transform.Find(field).gameObject);
        }
        go.SetActive(true);
        // The level 0 model for the id; enemies get the same model with only their attack and
        // damage groups changed below.
        ActorModel model = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(id, 0).CopyInitial();
        if (enemy)
        {
            // As SimpleGameMode.AddSnake sets an enemy squad's groups.
            model.groupAttackId = model.groupDamageId = AttackGroupId.Enemy;
        }
        actor.SetModel(model);
        return actor;
    }

    /// <summary>A chain heading down from the point; the members behind the head join as it moves.</summary>
    private Snake Squad(bool main, Vector2 at, params string[] ids)
    {
        // The main chain is written into the game mode's MainSnake property through reflection, so
        // code that reads MainSnake finds this chain.
        var snake = new Snake(manager.GameMode, main);
        if (main)
        {
            typeof(SimpleGameMode).GetProperty("MainSnake").SetValue(manager.GameMode, snake);
        }
        // Every member is an enemy exactly when the chain is not main, so a chain never mixes
        // sides.
        snake.InitFirst(Actor(ids[0], !main), null, at);
        foreach (string id in ids.Skip(1))
        {
            snake.AddPlayer(Actor(id, !main));
        }
        // Returns only once every id has joined, so callers can index members with Member right
        // away.
        RunUntil(() => snake.ActorsInSnake.Count == ids.Length);
        return snake;
    }

    /// <summary>A map piece as its prefab holds it: a collider and a mesh carrying its own material.</summary>
    private T Field<T>(Vector2 at, string tag, params System.Type[] with) where T : BaseFieldComponent
    {
        var go = new GameObject(typeof(T).Name) { tag = tag };
        go.SetActive(false);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<MeshRenderer>();
        foreach (System.Type type in with)
        {
            go.AddComponent(type);
        }
        T field = go.AddComponent<T>();
        // Mesh pieces get MaterialHolder set while still inactive; here it is the piece's own
        // transform.
        if (field is BaseMeshFieldComponent)
        {
            Set(field, "MaterialHolder", go.transform);
        }
        go.transform.localPosition = at;
        go.SetActive(true);
        return field;
    }

    /// <summary>An ability under its actor, as BaseActor.AddAbility sets up the ability's prefab.</summary>
    private static T Ability<T>(BaseActor actor, AbilityModel model) where T : BaseAbilityComponent
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(actor.transform, false);
        T ability = go.AddComponent<T>();
        go.SetActive(true);
        // Init runs after activation and with the actor's current model, so the ability works from
        // the model the actor already has.
        ability.Init(model, actor.Model);
        return ability;
    }

    /// <summary>Sets a serialized field as the prefab would.</summary>
    private static void Set(object target, string name, object value)
    {
        // GetField looks only at the runtime type, public or not; private fields declared in a
        // base class are not found, and a name that is not found throws here.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    private static BaseActor Member(BaseSnake snake, int index)
    {
        // Counts from the head: when the head is the last element, the order is reversed. For
        // three members with the head last, index 0 gives element 2 and index 2 gives element 0.
        return snake.ActorsInSnake.ElementAt(snake.Head == BaseSnake.SnakeHead.First ? index : snake.ActorsInSnake.Count - 1 - index);
    }

    /// <summary>The point held inside the level's walls by the margin.</summary>
    private static Vector2 OnMap(Vector2 point, float margin)
    {
        // By the clamps, x and z bound the horizontal and w and y the vertical. With bounds (-500,
        // 400, 500, -400) and margin 64, the point (600, 0) becomes (436, 0).
        Vector4 bounds = GameManager.Instance.LevelBounds;
        return new Vector2(Mathf.Clamp(point.x, bounds.x + margin, bounds.z - margin), Mathf.Clamp(point.y, bounds.w + margin, bounds.y - margin));
    }

    /// <summary>The player steers at the nearest enemy for the frames given.</summary>
    private static void SteerAtTheNearestEnemy(int frames)
    {
        Snake player = GameManager.Instance.GameMode.MainSnake;
        for (int i = 0; i < frames; i++)
        {
            // Nearest by squared distance; with no enemies left, nearest is null and the steering
            // stops changing.
            BaseActor nearest = BattleTests.Enemies().OrderBy(e => (e.CurrentPosition - player.HeadActor.CurrentPosition).sqrMagnitude).FirstOrDefault();
            // Steering is renewed only every fifth frame; the frames in between run on the last
            // key.
            if (i % 5 == 0 && nearest != null)
            {
                Input.ReleaseKeyForTest(BattleTests.ArrowToward(nearest.CurrentPosition));
            }
            EngineLoop.Frame();
        }
    }

    /// <summary>
    /// Pairs (ours, other) already reported as touching; a pair is reported again only after it has
    /// been at least 32 px apart.
    /// </summary>
    private readonly HashSet<KeyValuePair<BaseActor, BaseActor>> touching = new HashSet<KeyValuePair<BaseActor, BaseActor>>();

    /// <summary>
    /// The contacts the engine's physics reports as a member of the squad and another's come within
    /// a tile: two heads collide, a head and a body member (a trigger) trigger; each side is told.
    /// </summary>
    private void ReportContacts(BaseSnake squad, BaseActor[] others)
    {
        // ToArray snapshots the members, since a reported contact can kill one and change
        // ActorsInSnake during the loop.
        foreach (BaseActor ours in squad.ActorsInSnake.ToArray())
        {
            // Unity's bool conversion skips actors already destroyed.
            foreach (BaseActor other in others.Where(other => other && ours))
            {
                var pair = new KeyValuePair<BaseActor, BaseActor>(ours, other);
                // 32 px is one tile, compared squared: at 20 px apart 400 < 1024 gives a contact;
                // at 40 px, 1600 makes the pair forgotten.
                if ((ours.CurrentPosition - other.CurrentPosition).sqrMagnitude >= 32 * 32)
                {
                    touching.Remove(pair);
                }
                else if (!touching.Add(pair))
                {
                    // Still touching: the contact was already reported when it began.
                    continue;
                }
                else if (ours.IsHead && other.IsHead)
                {
                    ours.OnCollisionEnter2D(new Collision2D { collider = other.Collider });
                    other.OnCollisionEnter2D(new Collision2D { collider = ours.Collider });
                }
                else if (ours.IsHead || other.IsHead)
                {
                    ours.OnTriggerEnter2D(other.Collider);
                    other.OnTriggerEnter2D(ours.Collider);
                }
            }
        }
    }

    [Fact]
    public void SquadKillsTheEnemyHeadInFrontAndTheEnemyChainGoesOnBehindItsNextMember()
    {
        Battle();
        Snake enemy = Squad(false, Vector2.zero, "BANKER_NPC", "BANKER_NPC", "BANKER_NPC");
        Snake player = Squad(true, enemy.HeadActor.CurrentPosition + new Vector2(0, 150), "AARAV_BARISTA");
        BaseActor head = enemy.HeadActor;
        BaseActor second = Member(enemy, 1);
        var hits = new List<float>();
        // Each health change of the enemy head is recorded as its delta.
        head.HealthComponent.healthChangedEvent += (percent, critical, delta, attacker) => hits.Add(delta);

        // Runs until Unity reports the head destroyed, for at most 900 frames.
        RunUntil(() => !head, 900);

        // Ten equal hits of the player head's Damage take the enemy head from full health to
        // death, with nothing hurting the player.
        Assert.All(hits, hit => Assert.Equal(player.HeadActor.Model.Damage, hit));
        Assert.Equal(10, hits.Count);
        Assert.Equal(2, enemy.ActorsInSnake.Count);
        Assert.Same(second, enemy.HeadActor);
        Assert.True(second.IsHead);
        // The new head sits at offset 0, at the front of the chain.
        Assert.Equal(0, second.CurrentPixelOffset);
        Assert.Equal(1, manager.RoundStats.EnemiesKilled);
        Assert.Equal(hits.Sum(), manager.RoundStats.DamageDealt);
        Assert.Equal(0f, manager.RoundStats.DamageReceived);
        Assert.False(player.HeadActor.HealthComponent.Damaged);
        // Sixty more frames with the old head gone must log no errors.
        EngineLoop.Run(60);
        Assert.Empty(errors);
    }

    [Fact]
    public void MainSquadMemberDeathMovesTheTailUpMarksTheCharacterDeadAndCountsACasualty()
    {
        Battle();
        Snake player = Squad(true, Vector2.zero, "AARAV_BARISTA", "INTERN", "NURSE");
        BaseActor tail = Member(player, 2);
        var dead = new List<BaseSnake>();
        player.Dead += (snake, reason) => dead.Add(snake);

        // Negative amounts hurt: -1000 kills the middle member outright.
        Member(player, 1).damagableComponent.ReceiveDamage(-1000f);
        Assert.Equal(2, player.ActorsInSnake.Count);
        // The tail keeps its 64 px offset right after the death, then closes to 32 px, one tile
        // behind the head, within 40 frames.
        Assert.Equal(64, tail.CurrentPixelOffset);
        EngineLoop.Run(40);
        Assert.Equal(32, tail.CurrentPixelOffset);
        // A main-squad death marks the character dead in the player's data and counts one
        // casualty, with no revival.
        Assert.True(PlayerData.Instance.DataModel.Characters.GetCharacterById("INTERN").IsDead());
        Assert.Equal(1, manager.RoundStats.CharactersPerished);
        Assert.Equal(0, manager.RoundStats.CharacterRevived);
        Assert.NotNull(GameObject.Find("DeadActor(Clone)"));

        // Killing the head makes the tail, the only one left, the head at offset 0.
        player.HeadActor.damagableComponent.ReceiveDamage(-1000f);
        Assert.Same(tail, player.HeadActor);
        Assert.True(tail.IsHead);
        Assert.Equal(0, tail.CurrentPixelOffset);

        // Only the last death fires Dead, once, with the chain itself.
        tail.damagableComponent.ReceiveDamage(-1000f);
        Assert.Equal(new[] { player }, dead);
        Assert.True(player.IsDead);
        Assert.Empty(errors);
    }

    [Fact]
    public void DamageFollowsDefenceAndCriticalsHealingStopsAtMaxAndDeathEndsDamage()
    {
        Battle();
        BaseActor attacker = Squad(true, Vector2.zero, "AARAV_BARISTA").HeadActor;
        Snake enemy = Squad(false, new Vector2(300, 0), "BANKER_NPC");
        BaseActor target = enemy.HeadActor;
        // Critical chance is set so the hit comes out critical, as asserted below.
        attacker.ModelComponent.AddEffect(new AbilityEffectModel { CoeficientType = ActorModelCoeficientsType.CriticalChancePercent, ApplyerType = ActorModelCoeficientsApplpayerType.SetValue, coeficient = 1f, EffectDurationInSeconds = -1f });
        // Defence 25 takes a quarter off the hit, hence the 0.75 factor in the expected health.
        target.ModelComponent.AddEffect(new AbilityEffectModel { CoeficientType = ActorModelCoeficientsType.Defence, ApplyerType = ActorModelCoeficientsApplpayerType.SetValue, coeficient = 25f, EffectDurationInSeconds = -1f });
        bool critical = false;
        target.HealthComponent.healthChangedEvent += (percent, crit, delta, source) => critical = crit;

        attacker.attackableComponent.Attack(target.damagableComponent);
        // The hit lands once the attack prefab's flight and hit have played.
        RunUntil(() => critical, 60);
        // Damage is negative, so health ends below 100. With Damage -10 and CriticalDamageCoef 2:
        // 100 + (-10 × 2 × 0.75) = 85.
        float hurt = 100f + attacker.Model.Damage * manager.CriticalDamageCoef * 0.75f;
        Assert.Equal(hurt, target.HealthComponent.WantedHealtAmount);
        Assert.True(critical);
        // An effect landing on the hurt actor keeps the hit.
        target.ModelComponent.AddEffect(new AbilityEffectModel { CoeficientType = ActorModelCoeficientsType.Speed, ApplyerType = ActorModelCoeficientsApplpayerType.Multyply, coeficient = 1f, EffectDurationInSeconds = 0.5f });
        EngineLoop.Run(40);
        Assert.Equal(hurt, target.HealthComponent.WantedHealtAmount);

        // Positive amounts heal, but not above the starting 100.
        target.damagableComponent.ReceiveDamage(1000f);
        Assert.Equal(100f, target.HealthComponent.WantedHealtAmount);

        var dead = new List<DeadReason>();
        enemy.Dead += (snake, reason) => dead.Add(reason);
        // -400/3 ≈ -133.3 takes health from 100 below zero, so the chain dies with OutOfHealth.
        target.damagableComponent.ReceiveDamage(-400f / 3f);
        Assert.Equal(new[] { DeadReason.OutOfHealth }, dead);
        Assert.True(target.HealthComponent.Destroyed);
        // Damage after death fires no second Dead.
        target.damagableComponent.ReceiveDamage(-10f);
        Assert.Single(dead);
        Assert.Empty(errors);
    }

    [Fact]
    public void SplashStepsOfAnAttackHitEveryEnemyWithinSplashRangeOfTheAttackerAndOfTheTarget()
    {
        Battle();
        // An attack prefab built by hand: a local splash step, then a final one, neither skipped,
        // pooled under the name Attack-1.
        var prefab = new GameObject("Attack-1");
        prefab.SetActive(false);
        BaseSubAttack local = new GameObject("Local").AddComponent<LocalSplashSubAttack>();
        BaseSubAttack final = new GameObject("Final").AddComponent<FinalSplashSubAttack>();
        local.transform.SetParent(prefab.transform, false);
        final.transform.SetParent(prefab.transform, false);
        BaseAttack attack = prefab.AddComponent<BaseAttack>();
        Set(attack, "subAttacks", new[] { local, final });
        Set(attack, "skipWaitingSubAttack", new[] { false, false });
        manager.GamePool.InitPoolableObject(prefab, 1, "Attack-1");
        BaseActor attacker = Squad(true, Vector2.zero, "AARAV_BARISTA").HeadActor;
        BaseActor target = Squad(false, new Vector2(0, -150), "BANKER_NPC").HeadActor;
        // nearTarget is 60 px from the target and nearAttacker 60 px from the attacker; far is 150
        // px from the target and about 212 px from the attacker.
        BaseActor nearTarget = Squad(false, new Vector2(60, -150), "BANKER_NPC").HeadActor;
        BaseActor nearAttacker = Squad(false, new Vector2(-60, 0), "BANKER_NPC").HeadActor;
        BaseActor far = Squad(false, new Vector2(150, -150), "BANKER_NPC").HeadActor;
        EngineLoop.Frame();

        attacker.attackableComponent.Attack(target.damagableComponent);

        float splash = attacker.Model.SplashDamage;
        // The target takes the hit plus one splash; each enemy near the attacker or the target
        // takes one splash, and the attacker none.
        Assert.Equal(100f + attacker.Model.Damage + splash, target.HealthComponent.WantedHealtAmount);
        Assert.Equal(100f + splash, nearTarget.HealthComponent.WantedHealtAmount);
        Assert.Equal(100f + splash, nearAttacker.HealthComponent.WantedHealtAmount);
        Assert.Equal(100f, far.HealthComponent.WantedHealtAmount);
        Assert.False(attacker.HealthComponent.Damaged);
        // No frame has run since the attack, so its object is gone within the Attack call itself.
        Assert.Empty(Object.FindObjectsOfType<BaseAttack>());
        Assert.Empty(errors);
    }

    [Fact]
    public void HeadCrashesHurtBothSidesAndTurnTheChainAround()
    {
        Battle();
        Snake player = Squad(true, Vector2.zero, "AARAV_BARISTA", "INTERN");
        Snake enemy = Squad(false, new Vector2(300, 0), "BANKER_NPC", "BANKER_NPC");
        BaseActor head = player.HeadActor;
        BaseActor tail = Member(player, 1);
        BaseActor enemyHead = enemy.HeadActor;
        BaseActor enemyBody = Member(enemy, 1);

        // Head on: each head takes the other's impact and each chain turns back on its tail.
        head.OnCollisionEnter2D(new Collision2D { collider = enemyHead.Collider });
        enemyHead.OnCollisionEnter2D(new Collision2D { collider = head.Collider });
        // Each head loses the other head's ImpactDamage.
        Assert.Equal(100f + enemyHead.Model.ImpactDamage, head.HealthComponent.WantedHealtAmount);
        Assert.Equal(100f + head.Model.ImpactDamage, enemyHead.HealthComponent.WantedHealtAmount);
        EngineLoop.Frame();
        Assert.Same(tail, player.HeadActor);
        Assert.Same(enemyBody, enemy.HeadActor);
        Assert.False(head.IsHead);
        // The old head becomes a trigger, as body members are, and the new head a solid collider.
        Assert.True(head.Collider.isTrigger);
        Assert.False(tail.Collider.isTrigger);

        // A head running into a body member: the member takes the hit, the head the member's impact.
        tail.OnTriggerEnter2D(enemyHead.Collider);
        Assert.Equal(100f + enemyHead.Model.ImpactDamage, tail.HealthComponent.WantedHealtAmount);
        // The enemy head already took one impact in the head-on crash; this adds the second.
        Assert.Equal(100f + 2 * tail.Model.ImpactDamage, enemyHead.HealthComponent.WantedHealtAmount);
        Assert.Single(enemy.ActorsInSnake);
        EngineLoop.Frame();
        // A frame later the original head leads again.
        Assert.Same(head, player.HeadActor);

        // Obstacles hurt the head; a wall kills it and the chain goes on behind the next member.
        head.OnTriggerEnter2D(Field<SpriteObstacle>(Vector2.zero, "Obstacle").GetComponent<Collider2D>());
        // A plain obstacle takes the head to 0 health, and the chain goes on behind the tail.
        Assert.Equal(0f, head.HealthComponent.WantedHealtAmount);
        Assert.Same(tail, player.HeadActor);
        tail.OnTriggerEnter2D(Field<WallObstacle>(Vector2.zero, "Obstacle").GetComponent<Collider2D>());
        // The wall kills the last member, so the chain dies, and exactly one wall crash is
        // counted.
        Assert.True(player.IsDead);
        Assert.Equal(1, manager.RoundStats.WallCollisions);
        Assert.Empty(errors);
    }

    [Fact]
    public void PickupsServeOnlyTheMainSquadAndSaveSpaceKeepsItsMembersFromHarmForItsTime()
    {
        Battle();
        Snake player = Squad(true, Vector2.zero, "AARAV_BARISTA", "INTERN");
        BaseActor head = player.HeadActor;
        BaseActor tail = Member(player, 1);
        BaseActor enemyHead = Squad(false, new Vector2(300, 0), "BANKER_NPC").HeadActor;
        // With MoneyBae the 10-coin pickup counts as 15; a frame after the ability is destroyed,
        // the coin coefficient is back to 1.
        MoneyBaeAbilityComponent ability = Ability<MoneyBaeAbilityComponent>(head, new AbilityModel());
        bool paid = false;
        // paid is set by this processor's callback; it is asserted after the 15-coin pickup.
        var payday = new CoinValueCollectedeventProcessor(15, SystemEventType.Battle, () => paid = true);
        EventsSystem.AddProccessor(payday);

        CoinActor coin = Field<CoinActor>(Vector2.zero, "Obstacle");
        coin.amount = 10;
        // An enemy head touching the coin collects nothing.
        enemyHead.OnTriggerEnter2D(coin.GetComponent<Collider2D>());
        Assert.Equal(0, manager.CoinsCollected);
        head.OnTriggerEnter2D(coin.GetComponent<Collider2D>());
        Assert.Equal(15, manager.CoinsCollected);
        Assert.True(paid);
        Assert.False(coin.gameObject.activeSelf);
        Object.Destroy(ability.gameObject);
        EngineLoop.Frame();
        Assert.Equal(1f, manager.CoinsCoefivient);

        // The save-space pickup sets 10 s of protection on the chain.
        head.OnTriggerEnter2D(Field<SaveSpacePowerUpActor>(Vector2.zero, "Obstacle").GetComponent<Collider2D>());
        Assert.Equal(10f, player.SaveSpaceTimeLeft);
        // While it runs, the tail survives -1000 and the head an obstacle; both stay at 100.
        tail.damagableComponent.ReceiveDamage(-1000f);
        head.OnTriggerEnter2D(Field<SpriteObstacle>(Vector2.zero, "Obstacle").GetComponent<Collider2D>());
        Assert.Equal(2, player.ActorsInSnake.Count);
        Assert.All(player.ActorsInSnake, actor => Assert.Equal(100f, actor.HealthComponent.WantedHealtAmount));
        // Waits the protection out (700 frames at most), plus one frame; after that the same hit
        // kills the tail.
        RunUntil(() => player.SaveSpaceTimeLeft <= 0, 700);
        EngineLoop.Frame();
        tail.damagableComponent.ReceiveDamage(-1000f);
        Assert.Single(player.ActorsInSnake);
        Assert.Empty(errors);
    }

    [Fact]
    public void HealerMendsTheMostHurtMemberFirstAndShieldRaisesItsSquadsDefenceUntilItGoes()
    {
        Battle();
        Snake player = Squad(true, Vector2.zero, "AARAV_BARISTA", "NURSE");
        BaseActor barista = player.HeadActor;
        BaseActor nurse = Member(player, 1);
        Snake enemy = Squad(false, new Vector2(300, 0), "MasterOV_fireman", "BANKER_NPC");
        // Barista to 70, nurse to 90: the healer must mend the barista, the more hurt, first.
        barista.damagableComponent.ReceiveDamage(-30f);
        nurse.damagableComponent.ReceiveDamage(-10f);
        // The members carry their abilities' prefabs, Ability-Healer and Ability-Shield.
        ShieldAbilityComponent shield = enemy.HeadActor.GetComponentInChildren<ShieldAbilityComponent>();

        RunUntil(() => barista.HealthComponent.WantedHealtAmount > 70f);
        // The first heal adds the nurse's Damage to the barista while the nurse stays at 90.
        Assert.Equal(70f + nurse.Model.Damage, barista.HealthComponent.WantedHealtAmount);
        Assert.Equal(90f, nurse.HealthComponent.WantedHealtAmount);
        RunUntil(() => player.ActorsInSnake.All(actor => actor.HealthComponent.WantedHealtAmount == 100f));
        // Each cast lasts 3 s and adds up with those still running; the member behind joined after the first.
        Assert.All(enemy.ActorsInSnake, actor => Assert.InRange(actor.damagableComponent.DefensePercent, 20f, 60f));

        // Destroying the shield's object stops new casts; the running ones expire to no defence
        // within 200 frames.
        Object.Destroy(shield.gameObject);
        RunUntil(() => enemy.ActorsInSnake.All(actor => actor.damagableComponent.DefensePercent == 0f), 200);
        Assert.Empty(errors);
    }

    [Fact]
    public void BombsAndHeadImpactsWearDestructiblesDownAndANoChillHeadBreaksThemUnhurt()
    {
        Battle();
        Snake player = Squad(true, Vector2.zero, "AARAV_BARISTA", "INTERN");
        BaseActor head = player.HeadActor;
        BaseActor tail = Member(player, 1);
        // NoChill on the tail, which later hits the wall as head and takes no damage.
        Ability<NoChillAbilityComponent>(tail, new AbilityModel());
        Vector2 at = head.CurrentPosition;
        BaseActor enemy = Squad(false, at + new Vector2(100, 0), "BANKER_NPC").HeadActor;
        BaseActor farEnemy = Squad(false, at + new Vector2(300, 0), "BANKER_NPC").HeadActor;
        // A destructible piece 100 px behind the head with 200 health, its fields set as the
        // prefab would set them.
        BaseDamagable wall = Field<BaseDamagable>(at - new Vector2(100, 0), "Obstacle", typeof(DamagableComponent));
        HealthComponent wallHealth = wall.GetComponent<HealthComponent>();
        wallHealth.InitialHealtAmount = 200f;
        Set(wall, "healthComponent", wallHealth);
        Set(wall, "healthStatuses", new List<Vector2> { Vector2.zero, Vector2.one });
        BombPowerUpActor bomb = Field<BombPowerUpActor>(at, "Obstacle");
        Set(bomb, "colliderComponent", bomb.GetComponent<Collider2D>());
        Set(bomb, "subAttack", Resources.Load<FinalSubAttack>("Prefabs/Attacks/BombStrike"));
        EngineLoop.Frame();

        head.OnTriggerEnter2D(bomb.GetComponent<Collider2D>());
        // The bomb takes 50 from the enemy and the wall, each 100 px away, and nothing from the
        // enemy 300 px away or from the head.
        Assert.Equal(50f, enemy.HealthComponent.WantedHealtAmount);
        Assert.Equal(150f, wallHealth.WantedHealtAmount);
        Assert.Equal(100f, farEnemy.HealthComponent.WantedHealtAmount);
        Assert.Equal(100f, head.HealthComponent.WantedHealtAmount);
        Assert.Equal(1, manager.RoundStats.PowerupsUsed);
        RunUntil(() => !bomb.gameObject.activeSelf, 200);

        head.OnTriggerEnter2D(wall.GetComponent<Collider2D>());
        // The head's impact comes on top of the bomb damage, and the wall hits the head for 50.
        Assert.Equal(150f + head.Model.ImpactDamage, wallHealth.WantedHealtAmount);
        Assert.Equal(50f, head.HealthComponent.WantedHealtAmount);
        EngineLoop.Frame();
        Assert.Same(tail, player.HeadActor);
        tail.OnTriggerEnter2D(wall.GetComponent<Collider2D>());
        // The NoChill tail hits the wall unhurt; a frame later the wall is destroyed and the tail
        // still leads.
        Assert.Equal(100f, tail.HealthComponent.WantedHealtAmount);
        EngineLoop.Frame();
        Assert.False(wall);
        Assert.Same(tail, player.HeadActor);
        Assert.Empty(errors);
    }

    /// <summary>
    /// In a round started from the city map the player goes after the nearest enemy squad, coming
    /// up behind its tail (other squads coming near fall to blows dealt elsewhere), and the squad's
    /// attacks, its attack prefab's flight and hit, wear it down until members fall and one drops a
    /// coin, which the head picks up as the engine's trigger reports it. Contacts with that squad
    /// are reported as the engine's physics would; the level's walls are not, so a squad gone off
    /// the map is left for the next.
    /// </summary>
    [Fact]
    public void InARoundTheSquadsAttacksFellEnemyMembersAndTheHeadPicksUpACoinOneDrops()
    {
        BattleTests.StartRound(GameObjective.Survival);
        manager = GameManager.Instance;
        Snake player = manager.GameMode.MainSnake;
        BaseSnake enemy = null;
        bool behind = false;
        int attacks = 0;
        var fallen = new List<Vector2>();
        var watched = new HashSet<BaseActor>();
        CoinActor coin = null;
        // Up to 3000 frames, ending early once a coin lies where a watched member fell and at
        // least one player attack has landed.
        for (int i = 0; i < 3000 && (coin == null || attacks == 0); i++)
        {
            BaseActor[] enemies = BattleTests.Enemies();
            // A new target is picked when there is none, it is empty, or its head is off the map
            // (OnMap with margin 0 moves any point outside the bounds).
            if (enemy == null || enemy.ActorsInSnake.Count == 0 || OnMap(enemy.HeadActor.CurrentPosition, 0) != enemy.HeadActor.CurrentPosition)
            {
                // The chain of the nearest on-map enemy; null when no enemy is on the map.
                enemy = enemies.Where(e => OnMap(e.CurrentPosition, 0) == e.CurrentPosition).OrderBy(e => (e.CurrentPosition - player.HeadActor.CurrentPosition).sqrMagnitude).FirstOrDefault()?.Owner;
                behind = false;
            }
            // watched.Add keeps each member from getting its handlers twice.
            foreach (BaseActor member in enemies.Where(e => e.Owner == enemy && watched.Add(e)))
            {
                // Counts health changes from a player member whose delta equals that member's
                // Damage.
                member.HealthComponent.healthChangedEvent += (percent, critical, delta, by) => attacks += by && by.Owner == player && delta == by.Model.Damage ? 1 : 0;
                // Records where each watched member falls, so a coin there can be matched to it.
                member.Destroyed += (actor, reason) => fallen.Add(actor.Transform.position);
            }
            // Other squads within 400 px of the player head are killed at once, so only the target
            // fights the player.
            System.Array.ForEach(enemies.Where(e => e.Owner != enemy && (e.CurrentPosition - player.HeadActor.CurrentPosition).sqrMagnitude < 400 * 400).ToArray(), BattleTests.Kill);
            if (i % 5 == 0 && enemy != null && enemy.ActorsInSnake.Count > 1)
            {
                // To a point 150 px behind the tail, then at the tail.
                Vector2 tail = Member(enemy, enemy.ActorsInSnake.Count - 1).LocalPosition;
                // Tail at (0,0) and the member before it at (0,32): the direction is (0,1), so the
                // point is (0,-150), 150 px past the tail on the side away from the chain.
                Vector2 at = tail - 150 * ((Vector2)Member(enemy, enemy.ActorsInSnake.Count - 2).LocalPosition - tail).normalized;
                // Once the head comes within 48 px of that point, it steers at the tail until a
                // new target is picked.
                behind |= (at - player.HeadActor.CurrentPosition).magnitude <= 48;
                // Aim points are kept 64 px inside the walls.
                Input.ReleaseKeyForTest(BattleTests.ArrowToward(OnMap(behind ? tail : at, 64)));
            }
            EngineLoop.Frame();
            // Contacts are checked after the frame has moved everything, and only against the
            // target's members.
            ReportContacts(player, BattleTests.Enemies().Where(e => e.Owner == enemy).ToArray());
            // A coin counts when it lies within 1 px (squared distance below 1) of a recorded
            // death point.
            coin = Object.FindObjectsOfType<CoinActor>().FirstOrDefault(c => fallen.Any(at => (at - (Vector2)c.transform.position).sqrMagnitude < 1f));
        }

        Assert.NotNull(coin);
        Assert.True(attacks > 0);
        Assert.False(player.IsDead);
        player.HeadActor.OnTriggerEnter2D(coin.GetComponent<Collider2D>());
        Assert.Equal(10, manager.CoinsCollected);
        Assert.False(coin.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("LootCollectedVFX"));
        Assert.Empty(errors);
    }

    /// <summary>
    /// In a round the nurse, who mends her squad through her ability, finds enemies in her reach
    /// but has no attack of her own, so none of them is healed by her.
    /// </summary>
    [Fact]
    public void InARoundTheNurseReachesEnemiesButHasNoAttackToHealThemWith()
    {
        BattleTests.StartRound(GameObjective.Battle);
        // Single throws unless exactly one member is a healer.
        BaseActor nurse = GameManager.Instance.GameMode.MainSnake.ActorsInSnake.Single(a => a.Model.isHealler);
        int reached = 0;
        // Each finished attack of the nurse is counted; any enemy health change she causes is kept
        // and must stay absent.
        nurse.attackableComponent.AttackDoneEvent += () => reached++;
        var healed = new List<float>();
        foreach (BaseActor enemy in BattleTests.Enemies())
        {
            // An empty array is added when another actor is the source, so only the nurse's deltas
            // are kept.
            enemy.HealthComponent.healthChangedEvent += (percent, critical, delta, by) => healed.AddRange(by == nurse ? new[] { delta } : new float[0]);
        }

        SteerAtTheNearestEnemy(400);

        Assert.True(reached > 0);
        Assert.Empty(healed);
        Assert.Empty(errors);
    }

    /// <summary>
    /// In a round the members turn the way the squad goes, so the enemies they pick to attack lie
    /// that way too, not only below them.
    /// </summary>
    [Fact]
    public void InARoundMembersFaceTheWayTheyGoAndAttackEnemiesThere()
    {
        BattleTests.StartRound(GameObjective.Battle);
        var angles = new List<float>();
        foreach (BaseActor member in GameManager.Instance.GameMode.MainSnake.ActorsInSnake)
        {
            AttackableComponent attack = member.attackableComponent;
            // Vector2.Angle gives 0 to 180 degrees between straight down and the way from the
            // member to the damagable read from the attack's _lastDamagable field.
            attack.AttackDoneEvent += () => angles.Add(Vector2.Angle(Vector2.down, Field<DamagableComponent>(attack, "_lastDamagable").Position - member.Transform.position));
        }

        SteerAtTheNearestEnemy(400);

        // At least one attack aimed more than 60 degrees away from straight down.
        Assert.Contains(angles, angle => angle > 60f);
        Assert.Empty(errors);
    }

    /// <summary>
    /// In a round a head that runs into the level's wall (the contact reported as the engine's
    /// trigger would once it reaches the wall's collider) falls as BaseActor says: the chain goes on
    /// behind the next member and the crash is counted.
    /// </summary>
    [Fact]
    public void InARoundAHeadThatRunsIntoTheLevelsWallFallsAndTheChainGoesOn()
    {
        BattleTests.StartRound(GameObjective.Survival);
        manager = GameManager.Instance;
        Snake player = manager.GameMode.MainSnake;
        BaseActor head = player.HeadActor;
        int members = player.ActorsInSnake.Count;
        // Single throws unless there is exactly one left wall.
        WallObstacle wall = Object.FindObjectsOfType<WallObstacle>().Single(w => w.WallType == WallType.Left);

        // Holding the left arrow turns the squad left; frames run until the head is past the left
        // bound, LevelBounds.x.
        Input.ReleaseKeyForTest(KeyCode.LeftArrow);
        RunUntil(() => head.CurrentPosition.x < manager.LevelBounds.x);
        head.OnTriggerEnter2D(Field<BoxCollider2D>(wall, "boxCollider"));
        EngineLoop.Frame();

        // == null is true for a destroyed Unity object, so the head is gone after the frame.
        Assert.True(head == null);
        Assert.Equal(members - 1, player.ActorsInSnake.Count);
        Assert.True(player.HeadActor.IsHead);
        Assert.Equal(1, manager.RoundStats.WallCollisions);
        Assert.Empty(errors);
    }
}
