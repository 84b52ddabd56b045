using System;
using System.Collections.Generic;
using System.Linq;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;
using UnityEngine;
using Xunit;

/// <summary>
/// The shipped abilities, power-ups, obstacles and destructibles in rounds started from the city
/// map: the squad is picked on the squad screen, pickups come out of the round's pool as its loot
/// table filled it, and contacts are handed in as the engine's physics reports them.
/// </summary>
public class AbilityAndPowerUpTests : GameTest
{
    private static SimpleGameMode Mode => GameManager.Instance.GameMode;

    private static Snake Squad => Mode.MainSnake;

    private static BaseActor Member(string id) => Squad.ActorsInSnake.First(actor => actor.Model.ID == id);

    /// <summary>
    /// A player past the tutorial, owning the squad's characters, takes them in this order (the
    /// first leads) into a Survival round of the Office level with the given loot.
    /// </summary>
    private static void Round(int loot, params string[] squad)
    {
        PlayerPrefs.SetInt("@@tutorial", 6);
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && Panel<CityMapPanel>() != null);
        foreach (string id in squad.Where(id => !PlayerData.Instance.DataModel.Characters.HasCharacterById(id)))
        {
            PlayerData.Instance.DataModel.Characters.OpenCharacter(id);
        }
        SelectSquadPanel panel = ScreenController.Instance.Show<SelectSquadPanel>(true);
        panel.Init(MainController.Instance.LevelSetups[0], new LevelRollModel((int)GameDifficulty.Easy, (int)GameObjective.Survival, loot));
        panel.SetModels(squad.Select(PlayerData.Instance.DataModel.Characters.GetCharacterById).ToList(), string.Empty);
        panel.OnGoToBattle();
        RunUntil(() => GameManager.Instance != null && Squad != null && Squad.ActorsInSnake.Count == squad.Length);
    }

    private static float Base(string id, Func<ActorModel, float> value) => value(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(id, 0));

    /// <summary>The point held inside the level's walls by the margin.</summary>
    private static Vector2 OnMap(Vector2 point, float margin = 64)
    {
        Vector4 bounds = GameManager.Instance.LevelBounds;
        return new Vector2(Mathf.Clamp(point.x, bounds.x + margin, bounds.z - margin), Mathf.Clamp(point.y, bounds.w + margin, bounds.y - margin));
    }

    /// <summary>
    /// The player steers at the point with the arrow keys until done; with the way cleared, enemy
    /// squads coming near fall to blows dealt elsewhere.
    /// </summary>
    private static void SteerUntil(Func<Vector2> point, Func<bool> done, bool clearWay = false, int limit = 1500)
    {
        for (int i = 0; i < limit && !done(); i++)
        {
            if (clearWay && i % 30 == 0)
            {
                Array.ForEach(BattleTests.Enemies().Where(enemy => (enemy.CurrentPosition - Squad.HeadActor.CurrentPosition).sqrMagnitude < 400 * 400).ToArray(), BattleTests.Kill);
            }
            if (i % 5 == 0)
            {
                Input.ReleaseKeyForTest(BattleTests.ArrowToward(OnMap(point())));
            }
            EngineLoop.Frame();
        }
        Assert.True(done(), "not reached within " + limit + " frames");
    }

    /// <summary>The head is steered onto the nearest such map piece.</summary>
    private static T Reach<T>() where T : Behaviour
    {
        T piece = UnityEngine.Object.FindObjectsOfType<T>().Where(field => field.enabled).OrderBy(field => (Squad.HeadActor.Transform.position - field.transform.position).sqrMagnitude).First();
        SteerUntil(() => piece.transform.position, () => ((Vector2)(Squad.HeadActor.Transform.position - piece.transform.position)).sqrMagnitude < 32 * 32, true);
        return piece;
    }

    /// <summary>The head touches the map piece as the engine's trigger reports it.</summary>
    private static void Touch(Component piece) => Squad.HeadActor.OnTriggerEnter2D(piece.GetComponent<Collider2D>());

    /// <summary>A pickup of the round's loot table drops where the head is, which picks it up as the engine's trigger reports it.</summary>
    private static GameObject PickUp(string name)
    {
        GameObject pickup = Mode.SpawnLootByName(Squad.HeadActor.Transform.position, name);
        EngineLoop.Frame();
        Squad.HeadActor.OnTriggerEnter2D(pickup.GetComponent<Collider2D>());
        return pickup;
    }

    private static bool Shows(EffectType effect) => Mode.EffectController.HasEffect(Squad.SnakeId, effect.ToString());

    /// <summary>The nearest enemy inside the level's walls, if any.</summary>
    private static BaseActor NearestEnemy() => BattleTests.Enemies().Where(enemy => OnMap(enemy.CurrentPosition, 0) == enemy.CurrentPosition)
        .OrderBy(enemy => (enemy.CurrentPosition - Squad.HeadActor.CurrentPosition).sqrMagnitude).FirstOrDefault();

    /// <summary>
    /// The player goes after the nearest enemy squad until done: at its head, to fight it, or up
    /// behind its tail, out of its attacks, with other squads coming near falling to blows dealt
    /// elsewhere. Enemies gone past the level's walls fall there, as the walls' contacts would have it.
    /// </summary>
    private static void FightUntil(Func<bool> done, bool fromBehind = false)
    {
        BaseSnake target = null;
        bool behind = false;
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Array.ForEach(BattleTests.Enemies().Where(enemy => OnMap(enemy.CurrentPosition, 0) != enemy.CurrentPosition
                || fromBehind && i % 30 == 0 && enemy.Owner != target && (enemy.CurrentPosition - Squad.HeadActor.CurrentPosition).sqrMagnitude < 400 * 400).ToArray(), BattleTests.Kill);
            if (target == null || target.ActorsInSnake.Count == 0)
            {
                target = NearestEnemy()?.Owner;
                behind = false;
            }
            if (i % 5 == 0 && target != null && target.ActorsInSnake.Count > 0)
            {
                BaseActor[] chain = (target.Head == BaseSnake.SnakeHead.First ? target.ActorsInSnake : target.ActorsInSnake.Reverse()).ToArray();
                Vector2 tail = chain[chain.Length - 1].CurrentPosition;
                Vector2 at = !fromBehind ? chain[0].CurrentPosition : chain.Length > 1 ? tail - 150 * (chain[chain.Length - 2].CurrentPosition - tail).normalized : tail;
                behind |= fromBehind && (at - Squad.HeadActor.CurrentPosition).magnitude <= 48;
                Input.ReleaseKeyForTest(BattleTests.ArrowToward(OnMap(behind ? tail : at)));
            }
            EngineLoop.Frame();
        }
        Assert.True(done(), "not reached within 3000 frames");
    }

    /// <summary>
    /// The accountant raises the coins the round pays and the stylist lowers the chance of an empty
    /// round-end drop, until they fall.
    /// </summary>
    [Fact]
    public void MoneyBaeAndOnFleekRaiseTheRoundsCoinsAndLootWhileTheirCarriersStand()
    {
        Round(2, "ACCOUNTANT", "STYLIST", "INTERN");
        DropTableModel nothing = Mode.Settings.RollModel.GameLoot.LevelEndDroptable.Single(drop => drop.Value == "Null");
        Assert.Equal(1.5f, GameManager.Instance.CoinsCoefivient);
        Assert.Equal(2f * 0.8f, nothing.Chance, 4);

        BattleTests.Kill(Member("ACCOUNTANT"));
        BattleTests.Kill(Member("STYLIST"));
        EngineLoop.Frame();
        Assert.Equal(1f, GameManager.Instance.CoinsCoefivient);
        Assert.Equal(2f, nothing.Chance, 4);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Over and over, the gamer sharpens its own critical hits and the manager hypes up the whole
    /// squad's damage, each for a while; once they fall, the squad is back to its own.
    /// </summary>
    [Fact]
    public void FocusSharpensItsCarrierAndHypeTheWholeSquadForAsLongAsTheyLast()
    {
        Round(1, "GAMER", "MANAGER", "INTERN");
        BaseActor gamer = Member("GAMER");
        RunUntil(() => gamer.Model.CriticalChancePercent > 0f && Squad.ActorsInSnake.All(actor => actor.Model.Damage < Base(actor.Model.ID, model => model.Damage)));
        Assert.Equal(0f, Member("INTERN").Model.CriticalChancePercent);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<AbilityEffectCard>());

        BattleTests.Kill(gamer);
        BattleTests.Kill(Member("MANAGER"));
        RunUntil(() => Member("INTERN").Model.Damage == Base("INTERN", model => model.Damage), 300);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Members hurt by an enemy's attack: the boxer toughens itself, the coach speeds up the whole
    /// squad's attacks and the lawyer slows down the attacker's squad, each for a while.
    /// </summary>
    [Fact]
    public void HurtMembersToughenThemselvesSpeedUpTheSquadAndSlowTheirAttackers()
    {
        Round(1, "BOXER", "COACH", "LAWYER");
        var hurtBy = new HashSet<BaseSnake>();
        Member("LAWYER").HealthComponent.healthChangedEvent += (percent, critical, delta, by) =>
        {
            if (by)
            {
                hurtBy.Add(by.Owner);
            }
        };
        bool tough = false, pepped = false, objected = false;
        FightUntil(() =>
        {
            tough |= Squad.ActorsInSnake.Any(actor => actor.damagableComponent.DefensePercent > 0f);
            Assert.All(Squad.ActorsInSnake.Where(actor => actor.Model.ID != "BOXER"), actor => Assert.Equal(0f, actor.damagableComponent.DefensePercent));
            pepped |= Squad.ActorsInSnake.All(actor => actor.Model.DelayInSec < 0.5f);
            objected |= hurtBy.Any(enemy => enemy.ActorsInSnake.Count > 0 && enemy.ActorsInSnake.All(actor => actor.Model.Speed < 1.2f));
            Assert.All(BattleTests.Enemies().Where(enemy => !hurtBy.Contains(enemy.Owner)), enemy => Assert.Equal(1.2f, enemy.Model.Speed));
            return tough && pepped && objected;
        });
        Assert.Empty(errors);
    }

    /// <summary>
    /// The chef hurt by an enemy's attack claps back at that attacker alone, halving its damage for a
    /// while; the enemies that did not hurt it keep theirs.
    /// </summary>
    [Fact]
    public void TheChefsClapbackWeakensOnlyItsAttacker()
    {
        Round(1, "MasterOV_chef", "BOXER", "INTERN");
        var attackers = new HashSet<BaseActor>();
        Member("MasterOV_chef").HealthComponent.healthChangedEvent += (percent, critical, delta, by) =>
        {
            if (by)
            {
                attackers.Add(by);
            }
        };
        var damage = new Dictionary<BaseActor, float>();
        FightUntil(() =>
        {
            foreach (BaseActor enemy in BattleTests.Enemies().Where(enemy => !damage.ContainsKey(enemy)))
            {
                damage[enemy] = enemy.Model.Damage;
            }
            Assert.All(BattleTests.Enemies().Where(enemy => !attackers.Contains(enemy)), enemy => Assert.Equal(damage[enemy], enemy.Model.Damage));
            return attackers.Any(attacker => attacker.Model.Damage == 0.5f * damage[attacker]);
        });
        Assert.Empty(errors);
    }

    /// <summary>
    /// The chemist's attacks leave a toxic cloud on the enemy hit that keeps slowing its attacks; a
    /// destructible it hits takes only the blow.
    /// </summary>
    [Fact]
    public void TheChemistsHitsLeaveAToxicCloudThatSlowsTheEnemysAttacks()
    {
        Round(1, "CHEMIST", "MANAGER", "ACTIVIST");
        int hits = 0;
        foreach (HealthComponent destructible in UnityEngine.Object.FindObjectsOfType<SpriteDamagable>().Select(field => field.GetComponent<HealthComponent>()))
        {
            destructible.healthChangedEvent += (percent, critical, delta, by) => hits += by && by.Model.ID == "CHEMIST" ? 1 : 0;
        }
        SteerUntil(() => UnityEngine.Object.FindObjectsOfType<SpriteDamagable>().Where(field => field.enabled).OrderBy(field => (Squad.HeadActor.Transform.position - field.transform.position).sqrMagnitude).First().transform.position, () => hits > 0, true);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SpriteDamagable>(), field => field.GetComponentInChildren<RepeatOverTimeAttackSubAttack>() != null);

        BaseActor poisoned = null;
        FightUntil(() => (poisoned = BattleTests.Enemies().FirstOrDefault(enemy => enemy.Model.DelayInSec > 0.5f)) != null, true);
        Assert.Equal(1f, poisoned.Model.DelayInSec);
        Assert.NotNull(poisoned.GetComponentInChildren<RepeatOverTimeAttackSubAttack>());
        Assert.Empty(errors);
    }

    /// <summary>
    /// Abilities aimed at the first enemy in front of their carrier: the hacker weakens it for a
    /// while, the critic throws shade at it and the enemies around it, and the promoter wins it
    /// over into the squad.
    /// </summary>
    [Fact]
    public void TheFirstEnemyInFrontIsHackedShadedAndWonOver()
    {
        Round(1, "MasterOV_hacker", "CRITIC", "PROMOTER");
        bool hacked = false, shaded = false;
        var enemies = new HashSet<string>(new[] { "BANKER_NPC", "GUARD_NPC" });
        FightUntil(() =>
        {
            hacked |= BattleTests.Enemies().Any(enemy => enemy.Model.Damage > -10f);
            shaded |= UnityEngine.Object.FindObjectsOfType<FinalSubAttack>().Any(art => art.name.StartsWith("Shade") && art.GetComponentInParent<BaseActor>().Owner != Squad);
            return hacked && shaded && Squad.ActorsInSnake.Any(actor => enemies.Contains(actor.Model.ID));
        }, true);
        Assert.Empty(errors);
    }

    /// <summary>The activist brings fallen members back to the squad.</summary>
    [Fact]
    public void TheActivistBringsAFallenMemberBack()
    {
        Round(1, "ACTIVIST", "INTERN", "AARAV_BARISTA");
        BattleTests.Kill(Member("INTERN"));
        Assert.Equal(2, Squad.ActorsInSnake.Count);
        Assert.True(PlayerData.Instance.DataModel.Characters.GetCharacterById("INTERN").IsDead());

        RunUntil(() => Squad.ActorsInSnake.Count == 3, 900);
        Assert.Equal("INTERN", Squad.ActorsInSnake.Select(actor => actor.Model.ID).Last());
        Assert.False(PlayerData.Instance.DataModel.Characters.GetCharacterById("INTERN").IsDead());
        Assert.Empty(errors);
    }

    /// <summary>
    /// The Office level's desks and pillars hurt the head that runs into them and turn the squad
    /// around; a courier at the head breaks its plants and vending machines unhurt, while another
    /// head hurts itself on them and only wears them down.
    /// </summary>
    [Fact]
    public void TheOfficesObstaclesTurnTheSquadAroundAndACourierBreaksItsDestructiblesUnhurt()
    {
        Round(1, "MANAGER", "INTERN", "COURIER");
        BaseActor manager = Member("MANAGER");
        BaseActor courier = Member("COURIER");

        SpriteObstacle desk = Reach<SpriteObstacle>();
        float health = manager.HealthComponent.WantedHealtAmount;
        Touch(desk);
        Assert.Equal(health - 50f, manager.HealthComponent.WantedHealtAmount);
        RunUntil(() => courier.IsHead, 10);

        SpriteDamagable destructible = Reach<SpriteDamagable>();
        health = courier.HealthComponent.WantedHealtAmount;
        int broken = GameManager.Instance.RoundStats.DestructiblesDestroyed;
        Touch(destructible);
        Assert.False(destructible.enabled);
        Assert.Equal(health, courier.HealthComponent.WantedHealtAmount);
        Assert.True(GameManager.Instance.RoundStats.DestructiblesDestroyed > broken);
        EngineLoop.Run(10);
        Assert.True(courier.IsHead);

        BaseObstacle pillar = Reach<BaseObstacle>();
        health = courier.HealthComponent.WantedHealtAmount;
        Touch(pillar);
        Assert.Equal(health - 50f, courier.HealthComponent.WantedHealtAmount);
        Assert.Equal(1, GameManager.Instance.RoundStats.ObjectCollisions);
        RunUntil(() => manager.IsHead, 10);

        destructible = Reach<SpriteDamagable>();
        HealthComponent worn = destructible.GetComponent<HealthComponent>();
        float left = worn.WantedHealtAmount;
        health = manager.HealthComponent.WantedHealtAmount;
        Touch(destructible);
        Assert.Equal(health - 50f, manager.HealthComponent.WantedHealtAmount);
        Assert.Equal(left + manager.Model.ImpactDamage, worn.WantedHealtAmount);
        Assert.Empty(errors);
    }

    /// <summary>
    /// The Office destructibles carry their health bar, which they keep hidden as they show their wear
    /// by their sprites: a hit wears one down, and no health component in the round lacks its bar.
    /// </summary>
    [Fact]
    public void TheOfficesDestructiblesCarryTheirHealthBars()
    {
        var unset = new List<string>();
        Application.LogCallback onLog = (text, stack, type) =>
        {
            if (text.Contains("no slider set")) unset.Add(text);
        };
        Application.logMessageReceived += onLog;
        Round(1, "MANAGER", "INTERN", "NURSE");
        HealthComponent health = Reach<SpriteDamagable>().GetComponent<HealthComponent>();
        float left = health.WantedHealtAmount;

        Touch(health);
        EngineLoop.Run(5);
        Application.logMessageReceived -= onLog;
        Assert.True(health.WantedHealtAmount < left);
        Assert.False(Field<UnityEngine.UI.Slider>(health, "slider").gameObject.activeInHierarchy);
        Assert.Empty(unset);
    }

    /// <summary>
    /// Next to an enemy squad the freeze stops the enemies around it, the polymorph turns them into
    /// something else for a while, and the Uber sends two strikes through, one down and then one across.
    /// </summary>
    [Fact]
    public void FreezePolymorphAndUberPickedUpNextToEnemiesActOnThem()
    {
        Round(1, "MANAGER", "INTERN", "AARAV_BARISTA");
        FightUntil(() => BattleTests.Enemies().Any(enemy => (enemy.CurrentPosition - Squad.HeadActor.CurrentPosition).sqrMagnitude < 100 * 100), true);
        BaseActor[] near = BattleTests.Enemies().Where(enemy => (enemy.CurrentPosition - Squad.HeadActor.CurrentPosition).sqrMagnitude < 120 * 120).ToArray();
        Assert.NotEmpty(near);

        PickUp("PowerUp_FREEZE");
        Assert.All(near, enemy => Assert.Equal(0f, enemy.Model.Speed));
        Assert.True(Shows(EffectType.Freeze));
        PickUp("PowerUp_POLYMORPH");
        Assert.All(near, enemy => Assert.Equal("atl_polymorph_headM", enemy.Model.HeadAtlasId));
        Assert.True(Shows(EffectType.Polymorph));

        PickUp("PowerUp_UBER");
        Vector2 head = Squad.HeadActor.CurrentPosition;
        UberlineMissle down = UnityEngine.Object.FindObjectsOfType<UberlineMissle>().Single();
        Assert.Equal(head.y + Screen.height / 2, down.transform.localPosition.y, 1);
        Assert.InRange(down.transform.localPosition.x, head.x - 150, head.x + 150);
        float from = down.CachedTransform.position.y;
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<UberlineMissle>().Length == 2, 90);
        Assert.True(down.CachedTransform.position.y < from);
        UberlineMissle across = UnityEngine.Object.FindObjectsOfType<UberlineMissle>().Single(missile => missile != down);
        from = across.CachedTransform.position.x;
        EngineLoop.Run(10);
        Assert.True(across.CachedTransform.position.x > from);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Power-ups for the squad: YOLO brings a fallen member back, incognito hides the squad from
    /// enemy attacks, the rage effect boosts its damage for a while, and save space keeps it from harm.
    /// </summary>
    [Fact]
    public void YoloIncognitoRageAndSaveSpaceServeTheSquad()
    {
        Round(1, "AARAV_BARISTA", "INTERN", "NURSE");
        BattleTests.Kill(Member("INTERN"));
        PickUp("PowerUp_YOLO");
        RunUntil(() => Squad.ActorsInSnake.Count == 3);
        Assert.Equal(1, GameManager.Instance.RoundStats.CharacterRevived);

        PickUp("PowerUp_INCOGNITO");
        Assert.True(Shows(EffectType.Incognito));
        Assert.All(Squad.ActorsInSnake, actor => Assert.Equal(0.5f, actor.Model.Transparency));
        Assert.DoesNotContain(GameManager.Instance.DamagablesHolder.GetDamagablesInRange(Squad.HeadActor.Transform.position, AttackGroupId.Enemy, 1000 * 1000, AttackType.Simple), target => target.Key.GetComponent<BaseActor>() != null && target.Key.GetComponent<BaseActor>().Owner == Squad);

        PickUp("PowerUp_RAGE");
        Assert.True(Shows(EffectType.Rage));
        Assert.All(Squad.ActorsInSnake, actor => Assert.Equal(Base(actor.Model.ID, model => model.Damage) * 1.2f, actor.Model.Damage, 3));

        PickUp("PowerUp_SAVESPACE");
        Assert.Equal(10f, Squad.SaveSpaceTimeLeft);
        BaseActor barista = Member("AARAV_BARISTA");
        float health = barista.HealthComponent.WantedHealtAmount;
        barista.damagableComponent.ReceiveDamage(-30f, NearestEnemy());
        Assert.Equal(health, barista.HealthComponent.WantedHealtAmount);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Power-ups for loot: the chest scatters loot around it, the magnet pulls loot onto the head,
    /// and the container is a parcel the player gets at the end of the round.
    /// </summary>
    [Fact]
    public void ChestMagnetAndContainerBringTheSquadLoot()
    {
        Round(2, "AARAV_BARISTA", "INTERN", "NURSE");
        ImageLootFieldComponent[] before = UnityEngine.Object.FindObjectsOfType<ImageLootFieldComponent>();
        PickUp("PowerUp_CHEST");
        ImageLootFieldComponent[] scattered = UnityEngine.Object.FindObjectsOfType<ImageLootFieldComponent>().Except(before).Where(loot => !loot.Collected).ToArray();
        Assert.InRange(scattered.Length, 2, 5);

        GameObject coin = Mode.SpawnLootByName(Squad.HeadActor.Transform.position, "Coins_10");
        EngineLoop.Run(30);
        Assert.True(((Vector2)(coin.transform.position - Squad.HeadActor.Transform.position)).sqrMagnitude > 32 * 32);
        PickUp("PowerUp_MAGNET");
        Assert.True(Shows(EffectType.CreditMagnet));
        RunUntil(() => ((Vector2)(coin.transform.position - Squad.HeadActor.Transform.position)).sqrMagnitude < 1f, 120);

        Func<int> parcels = () => PlayerData.Instance.DataModel.Parcels.Parcels.Where(parcel => parcel.ContainerName == "CONTAINER_1").Sum(parcel => parcel.count);
        int had = parcels();
        PickUp("Container_CONTAINER_1");
        Assert.Empty(errors);
        foreach (BaseActor member in Squad.ActorsInSnake.ToArray())
        {
            BattleTests.Kill(member);
        }
        RunUntil(() => Panel<EndGameplayPanel>() != null);
        Assert.Equal(had + 1, parcels());
    }
}
