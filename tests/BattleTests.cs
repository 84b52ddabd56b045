/*
 * Drives whole battle rounds through the game's own panels and singletons and checks what a player
 * would see: the scene, the squad, the enemy squads, the objective text, the end screen and the
 * rewards paid. Each test begins with StartRound, which sets the tutorial progress, starts the
 * game, waits for the city map and then goes through the squad screen. After that the helpers
 * advance the engine with EngineLoop, press keys, and fell actors by passing -100000 to
 * ReceiveDamage. Mode, Head and Objective read live state through GameManager.Instance, so they
 * only work while a round is running. Contacts the engine's physics would report are raised by
 * calling OnTriggerEnter2D directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// Read afresh on every access. After BackToTheCity, GameManager.Instance is null (the
    /// end-screen test asserts this), so reading Mode then throws a NullReferenceException.
    /// </summary>
    private static SimpleGameMode Mode
    {
        get { return GameManager.Instance.GameMode; }
    }

    /// <summary>
    /// Re-read on each access. The loss branch's loop of Kill(Head) therefore always strikes
    /// whichever actor leads the squad at that moment.
    /// </summary>
    private static BaseActor Head
    {
        get { return Mode.MainSnakeHead; }
    }

    /// <summary>
    /// Transform.Find searches the owner's children by name. When there is no such child it returns
    /// null, and the GetComponent call then throws.
    /// </summary>
    private static T Part<T>(Component owner, string field) where T : Component
    {
        return owner.transform.Find(field).GetComponent<T>();
    }

    /// <summary>
    /// Tests compare this text as exact strings to follow the round from one stage to the next.
    /// </summary>
    private static string Objective
    {
        get { return Mode.CurrentGameStateObjective; }
    }

    /// <summary>
    /// A player past the tutorial picks the Office level, an Easy roll with the coins loot (or the
    /// loot given) and the whole squad, and goes to battle.
    /// </summary>
    internal static void StartRound(GameObjective objective, int loot = 1)
    {
        // Must be set before StartGame so that the game reads the player as past the tutorial.
        PlayerPrefs.SetInt("@@tutorial", 6);
        StartGame(0);
        // Waits for the city map because the squad panel is shown on top of it.
        RunUntil(() => ScreenController.Instance != null && Panel<CityMapPanel>() != null);
        GoToBattle(objective, loot);
    }

    /// <summary>
    /// Also used on its own by the tickets test to start later rounds from the city without
    /// restarting the game.
    /// </summary>
    private static void GoToBattle(GameObjective objective, int loot)
    {
        SelectSquadPanel squad = ScreenController.Instance.Show<SelectSquadPanel>(true);
        // Uses the first level setup, and a roll built from the difficulty, objective and loot
        // cast to ints.
        squad.Init(MainController.Instance.LevelSetups[0], new LevelRollModel((int)GameDifficulty.Easy, (int)objective, loot));
        List<CharacterModel> members = PlayerData.Instance.DataModel.Characters.Characters.ToList();
        squad.SetModels(members, string.Empty);
        squad.OnGoToBattle();
        // GameManager.Instance is checked first so that Mode is not read while the game scene is
        // still loading. The wait ends only once every selected member stands in the main snake.
        RunUntil(() => GameManager.Instance != null && Mode.MainSnake != null && Mode.MainSnake.ActorsInSnake.Count == members.Count);
    }

    internal static BaseActor[] Enemies()
    {
        // Keeps only actors owned by a snake other than the main one, so ownerless actors are left
        // out. Bosses are included. GetComponentsInChildren skips inactive objects by default.
        return Mode.ActorsHolder.GetComponentsInChildren<BaseActor>().Where(a => a.Owner != null && !a.Owner.IsMainSnake).ToArray();
    }

    /// <summary>An attack deals the actor a lethal blow.</summary>
    internal static void Kill(BaseActor actor)
    {
        actor.damagableComponent.ReceiveDamage(-100000f);
    }

    private static void KillEnemiesUntil(Func<bool> done)
    {
        // Runs for at most 3000 frames. Enemies are searched again on each frame because new
        // squads can appear in later frames. If the condition never comes true, the assert after
        // the loop fails.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            // Boss snakes are spared so that the boss tests can strike the boss themselves and
            // check whether he falls at that stage.
            Array.ForEach(Enemies().Where(e => !(e.Owner is BossAISnake)).ToArray(), Kill);
            EngineLoop.Frame();
        }
        Assert.True(done());
        // The extra frame means the caller starts from the frame after the one on which the
        // condition held.
        EngineLoop.Frame();
    }

    private static void Press(KeyCode key)
    {
        // Each press costs exactly one engine frame, in which the game reads the key.
        Input.ReleaseKeyForTest(key);
        EngineLoop.Frame();
    }

    private static void BackToTheCity(EndGameplayPanel end)
    {
        end.OnOkButtonClose();
        RunUntil(() => SceneManager.GetActiveScene().name == "Main" && Panel<CityMapPanel>() != null && Panel<CityMapPanel>().IsShown);
    }

    /// <summary>The arrow a player presses to steer at a point, turning along the longer side of the way there.</summary>
    internal static KeyCode ArrowToward(Vector2 point)
    {
        // Both positions are local, so the point must be given in the head's local space.
        Vector2 way = point - (Vector2)Head.LocalPosition;
        // The heading runs from where the head is toward where it is going.
        Vector2 moving = Head.WantedPosition - Head.CurrentPosition;
        bool across = Mathf.Abs(way.x) > Mathf.Abs(way.y);
        // If the chosen arrow would reverse the current heading, the other axis is taken. Example:
        // head at (0,0), point (100,30), moving (-1,0). Here across is true, but the dot product
        // with (100,0) is -100, so the code returns UpArrow. If the head were moving (0,1), the
        // dot product would be 0 and RightArrow would stand.
        if (Vector2.Dot(moving, across ? new Vector2(way.x, 0) : new Vector2(0, way.y)) < 0)
        {
            across = !across;
        }
        return across ? (way.x > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow) : (way.y > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
    }

    /// <summary>The player steers at a point beside the enemy.</summary>
    private static void SteerBeside(BaseActor enemy, float side, Func<bool> stop)
    {
        // Re-aims on every press because the enemy keeps moving. There are at most 200 presses,
        // each followed by 5 frames. There is no assert on timeout; the caller checks the outcome.
        for (int i = 0; i < 200 && !stop(); i++)
        {
            Press(ArrowToward((Vector2)enemy.LocalPosition + new Vector2(side, 0)));
            EngineLoop.Run(5);
        }
    }

    private static BaseActor FarthestEnemy()
    {
        // Ordering by squared distance gives the same order as true distance without a square
        // root. Last throws if there are no enemies.
        return Enemies().OrderBy(e => (e.LocalPosition - Head.LocalPosition).sqrMagnitude).Last();
    }

    [Fact]
    public void TheSquadScreenStartsARoundWithTheSquadEnemiesObjectiveAndRadar()
    {
        StartRound(GameObjective.Battle);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        // Both sides are sorted, so only the set of IDs is compared, not the order.
        Assert.Equal(PlayerData.Instance.DataModel.Characters.Characters.Select(c => c.ID).OrderBy(id => id), Mode.MainSnake.ActorsInSnake.Select(a => a.Model.ID).OrderBy(id => id));
        // One owner per enemy squad. That count must match the Easy difficulty's LevelAICount and
        // the number of radar entries.
        int squads = Enemies().Select(e => e.Owner).Distinct().Count();
        Assert.Equal(SettingsProvider.Instance.Difficulties.GetByName("Easy").LevelAICount, squads);
        Assert.True(Panel<BattlePanel>().IsShown);
        Assert.Matches(@"^Defeat enemies: 0/[5-8]$", Part<TextMeshProUGUI>(Panel<BattlePanel>(), "logInfoLabel").text);
        // Coins are shown padded to six digits.
        Assert.Equal("000000", Part<TextMeshProUGUI>(Panel<BattlePanel>(), "coinCountText").text);
        Assert.Equal(squads, Panel<BattlePanel>().RadarRootLowLevelTransform.childCount);
    }

    /// <summary>
    /// Each quadrant of the 2×2 map holds its level piece in its own cell: the piece's desk stands at
    /// its file's offset from the cell's top-left corner, and the enemy squads spawn on the map.
    /// </summary>
    [Fact]
    public void EachLevelPieceStandsInItsOwnCellOfTheMap()
    {
        StartRound(GameObjective.Battle);
        float cell = MainController.Instance.gameModeSettings.GetQuadrantsSize * 24;
        Vector4 bounds = GameManager.Instance.LevelBounds;
        List<Vector2> desks = UnityEngine.Object.FindObjectsOfType<SpriteObstacle>().Where(o => o.name == "Desk").Select(o => (Vector2)o.transform.position).ToList();

        // Four distinct desks are expected, one per cell of the 2×2 map.
        Assert.Equal(4, desks.Distinct().Count());
        foreach (Transform quadrant in Field<List<Transform>>(Field<LevelGround>(GameManager.Instance, "ground"), "SetQuadrats"))
        {
            // The quadrant name holds its column and row split by a dot. Example: "1.0" gives the
            // expected desk at (1*cell + x, -0*cell + y). Rows grow downward, which is why the row
            // term is negated.
            int[] index = quadrant.name.Split('.').Select(int.Parse).ToArray();
            // Instantiated objects carry a "(Clone)" suffix, which is stripped so the name matches
            // the resource file.
            string piece = Resources.Load<TextAsset>("Prefabs/Levels/Office/" + quadrant.GetChild(0).name.Replace("(Clone)", string.Empty)).text;
            JToken desk = JObject.Parse(piece)["children"].First(c => (string)c["name"] == "Desk");
            Assert.Contains(new Vector2(index[0] * cell + (float)desk["x"], -index[1] * cell + (float)desk["y"]), desks);
        }
        // The comparisons read bounds as x = left, y = top, z = right and w = bottom. Both desks
        // and enemies must lie strictly inside.
        Assert.All(desks.Concat(Enemies().Select(e => (Vector2)e.LocalPosition)), p => Assert.True(p.x > bounds.x && p.x < bounds.z && p.y < bounds.y && p.y > bounds.w, p.ToString()));
    }

    [Fact]
    public void ArrowKeysTurnTheSquadOnceItHasMovedAndNeverStraightBack()
    {
        StartRound(GameObjective.Battle);
        BaseSnake snake = Mode.MainSnake;
        BaseActor second = snake.ActorsInSnake.ElementAt(1);

        // The first turn records the corner the rest of the squad will follow.
        Press(KeyCode.RightArrow);
        Vector3 corner = snake.RotationPoints[0];
        // Left reverses the new heading, and Down and Up follow within a frame or two. The asserts
        // expect the head to carry on rightward from the corner at about its height.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.DownArrow);
        EngineLoop.Frame();
        Press(KeyCode.UpArrow);
        EngineLoop.Run(30);

        Assert.Equal(corner, snake.RotationPoints[0]);
        Assert.InRange(Head.LocalPosition.y, corner.y - 5f, corner.y);
        Assert.True(Head.LocalPosition.x > corner.x + 40);
        // The second member must pass through the same corner, staying at the head's height, which
        // shows it follows the head's path.
        RunUntil(() => second.LocalPosition.x > corner.x);
        Assert.InRange(second.LocalPosition.y, corner.y - 5f, corner.y);
    }

    [Fact]
    public void AnEnemyWandersStraightUntilTheSquadComesNearThenTurnsToChaseIt()
    {
        StartRound(GameObjective.Battle);
        BaseActor enemy = FarthestEnemy();
        AISnake snake = (AISnake)enemy.Owner;
        // seen is the head's offset from the enemy. Its sign picks the side to steer toward.
        Vector2 seen = Head.LocalPosition - enemy.LocalPosition;
        Assert.Equal(Vector2.down, snake.GetCurrentDirection());

        SteerBeside(enemy, Mathf.Sign(seen.x) * 150f, () =>
        {
            bool turned = snake.GetCurrentDirection() != Vector2.down;
            // Stops updating once the enemy turns, so seen keeps the last offset before the turn.
            seen = turned ? seen : (Vector2)(Head.LocalPosition - enemy.LocalPosition);
            return turned;
        });

        // The turn must come when the head is between 100 and 275 units away, and it must point
        // horizontally at the head.
        Assert.InRange(seen.magnitude, 100f, 275f);
        Assert.Equal(new Vector2(Mathf.Sign(seen.x), 0), snake.GetCurrentDirection());
    }

    [Fact]
    public void ABadlyHurtEnemyTurnsAwayFromTheSquad()
    {
        StartRound(GameObjective.Battle);
        // An enemy well to one side of the squad.
        BaseActor enemy = Enemies().First(e => Mathf.Abs(Head.LocalPosition.x - e.LocalPosition.x) > Mathf.Max(Mathf.Abs(Head.LocalPosition.y - e.LocalPosition.y), 250f));
        AISnake snake = (AISnake)enemy.Owner;
        Vector2 gap = Head.LocalPosition - enemy.LocalPosition;

        foreach (BaseActor member in snake.ActorsInSnake)
        {
            // Each member is left at a tenth of its initial health, using the same sign convention
            // as Kill.
            member.damagableComponent.ReceiveDamage(-0.9f * member.HealthComponent.InitialHealtAmount);
        }
        // Waits for the first change from the downward wandering, up to a limit of 120.
        RunUntil(() => snake.GetCurrentDirection() != Vector2.down, 120);

        // The turn is horizontal and points away from the head.
        Assert.Equal(new Vector2(-Mathf.Sign(gap.x), 0), snake.GetCurrentDirection());
    }

    /// <summary>
    /// The end-of-round state GameManager.FinishGame writes reads back on the end screen: a win
    /// (leaving through the exit once the enemies are beaten) shows victory and pays its rewards, a
    /// loss (the whole squad fallen, which the objective does not count) shows defeat, pays nothing
    /// and leaves the fallen dead.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheRoundEndsOnTheEndScreenAsTheBattleWroteItAndGoesBackToTheCity(bool victory)
    {
        StartRound(GameObjective.Battle);
        int coins = PlayerData.Instance.DataModel.Cash.Coins;

        if (victory)
        {
            // The exit only appears once the enemies are beaten.
            KillEnemiesUntil(() => UnityEngine.Object.FindObjectOfType<FinishPortalActor>() != null);
            Assert.Equal("Leave through the portal!", Objective);
            // The head is told of the portal's collider just as physics would report reaching it.
            Head.OnTriggerEnter2D(UnityEngine.Object.FindObjectOfType<FinishPortalActor>().GetComponent<Collider2D>());
        }
        else
        {
            // Members other than the head fall first. The objective still reads 0 kills afterward,
            // so squad losses are not counted as enemy kills.
            Kill(Mode.MainSnake.ActorsInSnake.Last.Value);
            while (Mode.MainSnake.ActorsInSnake.Count > 1)
                Kill(Head);
            Assert.StartsWith("Defeat enemies: 0/", Objective);
            // The last member falling ends the round.
            Kill(Head);
        }

        EndGameplayPanel end = Panel<EndGameplayPanel>();
        Assert.True(end.IsShown);
        Assert.Equal(victory ? "winTitleSprite" : "loseTitleSprite", Part<Image>(end, "titleImage").sprite.name);
        Assert.Equal(victory ? "winMainBackgroundSprite" : "loseMainBackgroundSprite", Part<Image>(end, "mainBackgroundImage").sprite.name);
        Assert.Equal(victory, Part<RectTransform>(end, "rewardRectTransformObject").gameObject.activeSelf);
        Assert.True(Field<GameObject>(end, "replayGameObject").activeSelf);
        BackToTheCity(end);
        // Returning to the city tears down the battle's GameManager.
        Assert.Null(GameManager.Instance);
        // A win pays at least 50 coins on top; a loss pays nothing.
        Assert.Equal(victory, PlayerData.Instance.DataModel.Cash.Coins >= coins + 50);
        Assert.All(PlayerData.Instance.DataModel.Characters.Characters, c => Assert.Equal(!victory, c.IsDead()));
    }

    /// <summary>
    /// A Payday round counts the coins the head picks up where enemies fell (each reported by its
    /// trigger as the engine would on reaching it) and opens the exit at the goal; leaving pays
    /// them out with the award.
    /// </summary>
    [Fact]
    public void APaydayRoundOpensTheExitOnceTheHeadHasPickedUpEnoughCoinsAndPaysThemOut()
    {
        StartRound(GameObjective.Payday);
        int coins = PlayerData.Instance.DataModel.Cash.Coins;
        Assert.Matches(@"^Collect coins: 0/(1\d\d|200)$", Objective);
        // Example: "Collect coins: 0/150" gives a goal of 150.
        int goal = int.Parse(Objective.Split('/')[1]);

        // Every three seconds the squads in the field fall; the head gathers what they drop.
        for (int i = 0; i < 3000 && UnityEngine.Object.FindObjectOfType<FinishPortalActor>() == null; i++)
        {
            // Fires on frames 179, 359 and so on, once every 180 frames.
            if (i % 180 == 179)
            {
                // Skips actors no longer in their owner's squad, so fallen bodies are not struck
                // again.
                Array.ForEach(Enemies().Where(e => e.Owner.ActorsInSnake.Contains(e)).ToArray(), Kill);
            }
            EngineLoop.Frame();
            foreach (CoinActor coin in UnityEngine.Object.FindObjectsOfType<CoinActor>())
            {
                // Every coin is reported to the head on each frame, whether or not it is near.
                Head.OnTriggerEnter2D(coin.GetComponent<Collider2D>());
            }
        }
        int collected = GameManager.Instance.CoinsCollected;
        Assert.True(collected >= goal);
        Assert.Equal("Leave through the portal!", Objective);
        Assert.Equal(collected.ToString("000000"), Part<TextMeshProUGUI>(Panel<BattlePanel>(), "coinCountText").text);
        Head.OnTriggerEnter2D(UnityEngine.Object.FindObjectOfType<FinishPortalActor>().GetComponent<Collider2D>());
        BackToTheCity(Panel<EndGameplayPanel>());
        // The payout adds the collected coins plus at least the 50-coin award.
        Assert.True(PlayerData.Instance.DataModel.Cash.Coins >= coins + collected + 50);
    }

    /// <summary>
    /// The boss objective brings the guard boss, who falls only after his minions and his
    /// missiles; he runs and the office boss comes, shielded by his paperwork until it is torn
    /// down; he runs and the DJ boss comes, who falls after his minions, the last, and the exit
    /// opens.
    /// </summary>
    [Fact]
    public void TheBossObjectiveBringsTheGuardTheOfficeAndTheDJBossEachBeatenAsHisDefenceFalls()
    {
        StartRound(GameObjective.Boss);

        // Fells the ordinary squads until the guard boss appears.
        KillEnemiesUntil(() => UnityEngine.Object.FindObjectOfType<GuardBoss>() != null);
        GuardBoss guard = UnityEngine.Object.FindObjectOfType<GuardBoss>();
        RunUntil(() => Objective == "Defeat the boss's minions!");
        // While his minions stand, the lethal blow must not finish him.
        Kill(guard);
        Assert.False(guard.HealthComponent.Destroyed);
        KillEnemiesUntil(() => Objective == "Survive the boss's attacks!");
        // Waits up to 2400 for the missile stage to end.
        RunUntil(() => Objective == "Defeat the boss!", 2400);
        Kill(guard);

        RunUntil(() => UnityEngine.Object.FindObjectOfType<OfficeBoss>() != null);
        // Unity's overloaded == treats a destroyed object as null. This shows the guard left the
        // scene.
        Assert.True(guard == null);
        OfficeBoss office = UnityEngine.Object.FindObjectOfType<OfficeBoss>();
        BossWallComponent[] walls = UnityEngine.Object.FindObjectsOfType<BossWallComponent>();
        Assert.Equal(3, walls.Length);
        Assert.Equal("Destroy the paperwork!", Objective);
        // The paperwork shields him, so the blow does not finish him.
        Kill(office);
        Assert.False(office.HealthComponent.Destroyed);
        foreach (BossWallComponent wall in walls)
        {
            wall.GetComponent<DamagableComponent>().ReceiveDamage(-100000f);
        }
        Assert.Equal("Defeat the boss!", Objective);
        // Squad health is summed before his fall so that the barrage's damage can be measured.
        float squadHealth = Mode.MainSnake.ActorsInSnake.Sum(member => member.HealthComponent.WantedHealtAmount);
        Kill(office);
        // Falling, he sends his barrage down around the squad before he goes.
        Assert.Equal("Survive the boss's attacks!", Objective);
        RunUntil(() => UnityEngine.Object.FindObjectOfType<DJBoss>() != null, 900);
        Assert.True(Mode.MainSnake.ActorsInSnake.Sum(member => member.HealthComponent.WantedHealtAmount) < squadHealth);
        Assert.True(office == null);
        DJBoss dj = UnityEngine.Object.FindObjectOfType<DJBoss>();
        Assert.Equal("Defeat the boss's minions!", Objective);
        EngineLoop.Frame();
        Kill(dj);
        Assert.False(dj.HealthComponent.Destroyed);
        // The DJ boss's minions must fall before he can be finished.
        KillEnemiesUntil(() => Objective == "Defeat the boss!");
        Kill(dj);
        RunUntil(() => UnityEngine.Object.FindObjectOfType<FinishPortalActor>() != null, 300);
        Assert.True(dj == null);
        Assert.Equal("Leave through the portal!", Objective);
    }

    /// <summary>
    /// Won rounds with the Tickets loot give the level-end award's gems and tickets, as the award's
    /// report to the server counts them; rounds are won until each has been awarded.
    /// </summary>
    [Fact]
    public void AWonRoundGivesTheLevelEndAwardsGemsAndTickets()
    {
        // Loot 3 is the Tickets loot.
        StartRound(GameObjective.Battle, 3);
        int gemsAwarded = 0, ticketsAwarded = 0;
        // Rounds repeat, up to 8, until gems and tickets have each been awarded at least once.
        for (int round = 0; round < 8 && (gemsAwarded == 0 || ticketsAwarded == 0); round++)
        {
            if (round > 0)
            {
                GoToBattle(GameObjective.Battle, 3);
            }
            int gems = PlayerData.Instance.DataModel.Cash.Gems;
            int tickets = PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1);
            KillEnemiesUntil(() => UnityEngine.Object.FindObjectOfType<FinishPortalActor>() != null);
            Head.OnTriggerEnter2D(UnityEngine.Object.FindObjectOfType<FinishPortalActor>().GetComponent<Collider2D>());
            BackToTheCity(Panel<EndGameplayPanel>());

            // Reads the last game_session_end_rewards event that the server recorded in its state
            // file. Its Body holds the amounts awarded.
            JToken award = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "server", "state.json")))["Events"].Last(e => (string)e["EventName"] == "game_session_end_rewards")["Body"];
            gemsAwarded += (int)award["GemsAwarded"];
            ticketsAwarded += (int)award["eSportsTicketsAwarded"];
            // Gems rise by exactly the reported amount. The ticket count only has to rise when
            // tickets were reported.
            Assert.Equal(gems + (int)award["GemsAwarded"], PlayerData.Instance.DataModel.Cash.Gems);
            Assert.Equal((int)award["eSportsTicketsAwarded"] > 0, PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1) > tickets);
        }
        Assert.True(gemsAwarded > 0 && ticketsAwarded > 0);
    }

    /// <summary>
    /// The guard boss's missiles cross where the squad was; a member one meets (the contact
    /// reported as the engine's physics would, between the missile's collider and the member's)
    /// is hurt.
    /// </summary>
    [Fact]
    public void TheGuardBossMissilesHurtTheMembersTheyMeet()
    {
        StartRound(GameObjective.Boss);
        KillEnemiesUntil(() => Objective == "Survive the boss's attacks!");
        var hurt = new List<float>();
        foreach (BaseActor member in Mode.MainSnake.ActorsInSnake)
        {
            // Records the health change of every hit taken by any member.
            member.HealthComponent.healthChangedEvent += (percent, critical, delta, by) => hurt.Add(delta);
        }
        // Holds the missile–member pairs found touching on the previous frame.
        var touching = new HashSet<KeyValuePair<MissleAttack, BaseActor>>();

        for (int i = 0; i < 2400 && Objective != "Defeat the boss!"; i++)
        {
            EngineLoop.Frame();
            // A pair counts as touching when the missile has a collider and the two are less than
            // 40 units apart.
            var now = new HashSet<KeyValuePair<MissleAttack, BaseActor>>(
                from missile in UnityEngine.Object.FindObjectsOfType<MissleAttack>()
                where missile.GetComponents<Collider2D>().Length > 0
                from member in Mode.MainSnake.ActorsInSnake
                where ((Vector2)member.Transform.position - (Vector2)missile.transform.position).magnitude < 40f
                select new KeyValuePair<MissleAttack, BaseActor>(missile, member));
            // Only pairs that have just started touching are reported. This matches physics, which
            // raises an enter event once per contact.
            foreach (KeyValuePair<MissleAttack, BaseActor> contact in now.Where(c => !touching.Contains(c)))
            {
                contact.Key.OnTriggerEnter2D(contact.Value.Collider);
            }
            touching = now;
        }

        // At least one hit of exactly 20 must have landed.
        Assert.Contains(-20f, hurt);
        // No errors may have been recorded during the missile stage.
        Assert.Empty(errors);
    }

    /// <summary>
    /// Past the guard boss the office boss comes with his paperwork standing shown around him.
    /// </summary>
    [Fact]
    public void TheOfficeBossComesWithHisPaperworkShownAroundHim()
    {
        StartRound(GameObjective.Boss);
        KillEnemiesUntil(() => Objective == "Survive the boss's attacks!");
        // Waits up to 2400 for the guard's missile stage to pass before he is finished.
        RunUntil(() => Objective == "Defeat the boss!", 2400);
        Kill(UnityEngine.Object.FindObjectOfType<GuardBoss>());

        RunUntil(() => UnityEngine.Object.FindObjectOfType<OfficeBoss>() != null);
        // Two frames let the office boss and his paperwork settle.
        EngineLoop.Run(2);

        Assert.Equal("Destroy the paperwork!", Objective);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<BossWallComponent>().Length);
        Assert.Empty(errors);
    }

    [Fact]
    public void PauseFreezesTheRoundItsClockAndSteeringUntilContinue()
    {
        StartRound(GameObjective.Survival);
        var flow = new List<string>();
        GameFlowManager.EventPauseGame += () => flow.Add("pause");
        GameFlowManager.EventContinueGame += () => flow.Add("continue");
        EngineLoop.Run(60);

        // The pause is triggered twice, by the app pause and by the button. The flow assert below
        // expects a single pause event.
        EngineLoop.Broadcast("OnApplicationPause", true);
        Panel<BattlePanel>().OnPauseButton();
        Vector3 position = Head.LocalPosition;
        // This press is made while paused, and the asserts expect it to be ignored.
        Press(KeyCode.RightArrow);
        string clock = Objective;
        EngineLoop.Run(120);

        Assert.True(Panel<PausePanel>().IsShown);
        // Pausing stops game time entirely.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(position, Head.LocalPosition);
        // The Survival objective text must not change while the game is paused.
        Assert.Equal(clock, Objective);
        Panel<PausePanel>().OnContionueButtonClick();
        EngineLoop.Run(70);
        // Exactly one pause and one continue, in that order.
        Assert.Equal(new[] { "pause", "continue" }, flow);
        Assert.Equal(position.x, Head.LocalPosition.x, 3);
        // After continuing, the squad keeps its earlier downward heading, and x is unchanged to 3
        // decimals. This shows the Right press made while paused was dropped.
        Assert.True(Head.LocalPosition.y < position.y - 40);
        Assert.NotEqual(clock, Objective);
    }

    [Fact]
    public void TheBackKeyClosesTheSettingsOverThePauseThenContinuesTheRound()
    {
        StartRound(GameObjective.Survival);
        Panel<BattlePanel>().OnPauseButton();
        Panel<PausePanel>().OnSettingsButtonClick();

        // The first Escape closes only the settings panel, leaving the pause panel on top.
        Press(KeyCode.Escape);
        Assert.Null(Panel<SettingsMenuPanel>());
        Assert.Same(Panel<PausePanel>(), ScreenController.Instance.GetTop());
        Press(KeyCode.Escape);
        Assert.Null(Panel<PausePanel>());
        // The second Escape closes the pause panel and restores game time.
        Assert.Equal(1f, Time.timeScale);
    }
}
