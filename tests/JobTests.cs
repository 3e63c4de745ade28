using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Helpers of the job tests: relaunch, run until, read a text, walk in the dungeon.</summary>
public abstract class JobTest : GameTest
{
    protected static GameMgr Gm => GameMgr.Instance;
    protected static PlayerUnit Player => DungeonMgr.Instance.PlayerUnit;

    /// <summary>Runs frames until the condition holds, at most that many seconds.</summary>
    protected static bool Until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) Host.Tick(1f / 30);
        return done();
    }

    /// <summary>Waits for that scene and its first frame.</summary>
    protected static void Reach(string scene)
    {
        Assert.True(Until(() => Scene == scene), "not in " + scene + " but " + Scene);
        Host.Tick(1f / 30);
    }

    protected void Relaunch(bool debug = false)
    {
        Host.Reset();
        Boot(debug);
    }

    /// <summary>A saved hero (job 1) and no run: Home.</summary>
    protected void BootHome(bool debug = false)
    {
        ES2.Save(1, SaveMgr.JOBID);
        Boot(debug);
        Assert.Equal("Home", Scene);
    }

    /// <summary>From Home, Go to the selected place and wait for the hero to appear.</summary>
    protected static void Go()
    {
        Tap("TapGoBtn");
        Reach("Dungeon");
        Assert.True(Until(() => Ready));
    }

    /// <summary>The hero stands on the floor and cells can be tapped.</summary>
    protected static bool Ready => Host.Active<PlayerUnit>().Any() && Host.Active<BattleMgr>().Any(b => b.physicsRaycaster.enabled);

    /// <summary>Opens a Home tab and runs its first frame.</summary>
    protected static void Open(string tab)
    {
        Tap(tab);
        Host.Tick(1f / 30);
    }

    /// <summary>The text of the last active object of that name.</summary>
    protected static string Text(string name) =>
        Host.Screen().LastOrDefault(s => s.StartsWith(name + ": "))?.Substring(name.Length + 2);

    /// <summary>Taps that very object (others may share its name).</summary>
    protected static void Tap(Component c)
    {
        var old = c.name;
        c.gameObject.name = "\u0001";
        try { Tap(c.name); }
        finally { c.gameObject.name = old; }
    }

    /// <summary>Whether an active object of that name is there.</summary>
    protected static bool Shown(string name) => Host.Active<Transform>().Any(t => t.name == name);

    protected static Vector2 At(Component c) => new Vector2(c.transform.position.x, c.transform.position.z);

    /// <summary>Walks cell by cell towards a spot (round the goal unless it is the spot) until done; fights on the way run out.</summary>
    protected static bool WalkTo(Func<Vector2> spot, Func<bool> done, float seconds = 60)
    {
        for (int i = 0; i < seconds * 2 && !done(); i++)
        {
            if (Ready && !Shown("BattlePanel"))
            {
                var s = Step(At(Player), spot()) ?? spot();
                Host.TapAt(s.x, s.y);
            }
            Until(done, 0.5f);
        }
        return done();
    }

    /// <summary>Whether the hero can walk there without stepping on the goal (unless it is the goal).</summary>
    protected static bool Reachable(Vector2 spot) => Step(At(Player), spot) != null;

    /// <summary>The next cell from a spot towards another by a search that keeps off the goal; null when there is no such way.</summary>
    static Vector2? Step(Vector2 from, Vector2 to)
    {
        var m = DungeonMgr.Instance.dungeon.map;
        (int, int) P(Vector2 v) => ((int)Math.Round(v.x), (int)Math.Round(v.y));
        var (gx, gz) = P(m.goalPosition);
        var dist = new Dictionary<(int, int), int> { [P(to)] = 0 };
        var queue = new Queue<(int x, int z)>(new[] { P(to) });
        var sides = new[] { (1, 0), (-1, 0), (0, 1), (0, -1) };
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            foreach (var (dx, dz) in sides)
            {
                var n = (x: c.x + dx, z: c.z + dz);
                if (n.x >= 0 && n.z >= 0 && n.x < m.Width && n.z < m.Height && m.cells[n.x, n.z] == Map.NODE && n != (gx, gz) && !dist.ContainsKey(n))
                {
                    dist[n] = dist[c] + 1;
                    queue.Enqueue(n);
                }
            }
        }
        var f = P(from);
        if (!dist.TryGetValue(f, out var d)) return null;
        if (d == 0) return to;
        var next = sides.Select(s => (f.Item1 + s.Item1, f.Item2 + s.Item2)).First(n => dist.TryGetValue(n, out var e) && e == d - 1);
        return new Vector2(next.Item1, next.Item2);
    }

    protected static bool Fighting => DungeonMgr.Instance.battleMgr.battlePanel.activeSelf
        && DungeonMgr.Instance.battleMgr.enemyUnit != null && !DungeonMgr.Instance.battleMgr.enemyUnit.IsDead.Value;

    /// <summary>The nearest enemy not beaten yet that can be reached off the goal.</summary>
    protected static EnemyUnit NearestEnemy() => Host.Active<EnemyUnit>().Where(e => e.GetComponent<Collider>().enabled && Reachable(At(e)))
        .OrderBy(e => ((Vector3)(At(e) - At(Player))).magnitude).First();
}

public class JobTests : JobTest
{
    [Fact]
    public void Launch()
    {
        Boot();
        Assert.Equal("Dungeon", Scene); // no save: a first run with the default hero
        Assert.Equal(1, Gm.core.job.id);
        Relaunch();
        Assert.Equal("Title", Scene); // a save without a hero
        ES2.Save(1, SaveMgr.JOBID);
        ES2.Delete(SaveMgr.DUNGEON);
        Relaunch(debug: true);
        Assert.Equal("Home", Scene);
        Go();
        Tap("NextFloor");
        Assert.True(Until(() => Ready && DungeonMgr.Instance.dungeon.depth.Value == 2));
        var goal = DungeonMgr.Instance.dungeon.map.goalPosition;
        Relaunch();
        Assert.Equal("Dungeon", Scene); // a run in progress: the same floor
        Assert.Equal(2, DungeonMgr.Instance.dungeon.depth.Value);
        Assert.Equal(goal, DungeonMgr.Instance.dungeon.map.goalPosition);
        Assert.Equal("2F", Text("Depth"));
        Assert.Empty(Host.Errors);
    }
}

public class JobHeroTests : JobTest
{
    [Fact]
    public void MakeHero()
    {
        ES2.Save(60, SaveMgr.POINT);
        ES2.Save(new List<int> { 1, 2 }, SaveMgr.TECH); // tech 2 opens tier 2
        Boot();
        Assert.Equal("Title", Scene);
        Tap("Start");
        Assert.Equal(new[] { "Tier1", "Tier2" }, Host.Active<PlayerGenTgl>().Select(t => t.name));
        Tap("Tier2");
        Assert.Contains("Price 50", Text("ConfirmText"));
        Tap("OK");
        Assert.Equal(10, Gm.point);
        Assert.Equal(10, ES2.Load<int>(SaveMgr.POINT));
        var heroes = Host.Active<GeneratedPlayerTgl>();
        Assert.Equal(3, heroes.Count);
        Tap("Tier1");
        Tap("Tier2");
        Tap("OK"); // too few points: nothing spent, the batch stays
        Assert.Equal(10, Gm.point);
        Assert.Equal(heroes, Host.Active<GeneratedPlayerTgl>());
        var hero = heroes[1];
        Tap(hero);
        Assert.Equal(Job.ToStringKind(hero.job.kind), Text("JobTitle"));
        Assert.StartsWith("Player" + hero.avatorId, Host.Active<PlayerGenMgr>()[0].avator.name);
        Tap("StatusTalentTgl(Clone)");
        Assert.Equal(hero.talents[0].ToString("t"), Text("TalentTitle"));
        Tap("LockedTalentTgl(Clone)");
        Assert.Equal("Needs level 10", Text("TalentDesc"));
        Tap("GoHome");
        Reach("Home");
        Assert.Same(hero.job, Gm.core.job);
        Assert.Equal(hero.job.id, ES2.Load<int>(SaveMgr.JOBID));
        Assert.Equal(hero.avatorId, ES2.Load<int>(SaveMgr.AVATORID));
        Assert.Empty(Host.Errors);
    }
}

public class JobHomeTests : JobTest
{
    [Fact]
    public void HomeMenu()
    {
        BootHome();
        Assert.Null(Host.Active<Skybox>()[0].material);
        Assert.Equal("bgm_home", Host.Played.Last());
        Open("TechTab");
        Assert.Single(Host.Active<TechCtr>());
        Assert.Empty(Host.Active<MapCtr>());
        Open("SettingTab");
        Assert.Single(Host.Active<SettingMgr>());
        Assert.Empty(Host.Active<TechCtr>());
        ES2.Save(GameMgr.BASEDAY, SaveMgr.DAY);
        Relaunch();
        Assert.Equal("LastSkybox", Host.Active<Skybox>()[0].material.name); // the last day
        Assert.Equal("bgm_last", Host.Played.Last());
        Tap("ForceRetire");
        Reach("Score");
        ES2.Save(1, SaveMgr.JOBID);
        ES2.Save(GameMgr.BASEDAY + 1, SaveMgr.DAY);
        Relaunch();
        Reach("Score"); // past the last day
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PickPlace()
    {
        ES2.Save(new HashSet<int> { 0, 1 }, SaveMgr.CLEAR);
        ES2.Save(new List<int> { 52, 57 }, SaveMgr.PLACEEFFECT); // day 3: two effects
        ES2.Save(3, SaveMgr.DAY);
        ES2.Save(100, SaveMgr.POINT);
        BootHome();
        Assert.Equal(new[] { "Place1", "Place2" }, Host.Active<PlaceTgl>().Select(p => p.name)); // place 3 opens with 2
        Assert.Equal("Quiet Forest", Text("PlaceName"));
        Tap("Place2");
        Assert.Equal("Old Cave", Text("PlaceName"));
        Assert.Equal("Power 32\nDepth 3", Text("PlaceDescription"));
        Assert.Equal(2, Text("PlaceEffects").Split('\n').Length);
        Assert.Contains(Host.Active<Button>(), b => b.name == "TapCMBtn"); // an ad is ready
        Tap("TapRerollBtn");
        Assert.Contains("Price 10", Text("ConfirmText"));
        Tap("OK");
        Assert.Equal(90, Gm.point);
        Assert.Equal(90, ES2.Load<int>(SaveMgr.POINT));
        Assert.Equal(Gm.ToStringPlaceEffect(), Text("PlaceEffects"));
        Tap("TapRerollBtn");
        Assert.Contains("Price 20", Text("ConfirmText")); // the price rises
        Tap("Cancel");
        Go();
        Assert.Equal(2, DungeonMgr.Instance.dungeon.place.id);

        ES2.Save(Enumerable.Range(0, 101).Select(_ => new ActOrb(1)).ToList(), SaveMgr.EQUIPACT);
        ES2.Delete(SaveMgr.DUNGEON);
        Relaunch();
        Tap("TapGoBtn"); // over 100 orbs: a notice, no dungeon
        Assert.Equal("Too many skill orbs", Text("NortificationText"));
        Host.Run(2);
        Assert.Equal("Home", Scene);
        Assert.Empty(Host.Errors);
    }
}

public class JobDungeonTests : JobTest
{
    [Fact]
    public void WalkDungeon()
    {
        BootHome();
        Go();
        var d = DungeonMgr.Instance.dungeon;
        Assert.Equal("Quiet Forest", Text("PlaceNameText"));
        Assert.True(Until(() => !Shown("PlaceName"), 6)); // the name fades
        var cam = Host.Active<FollowCamera>()[0];
        Tap("TapChangeCamera");
        Assert.Equal(5, cam.distance);
        Tap("TapChangeCamera");
        Assert.Equal(7, cam.distance);
        Assert.True(Host.Set("OnChangeGameSpeedSlider", 3));
        Assert.Equal(3, Time.timeScale);
        Tap("OVCPause");
        Assert.True(Time.timeScale == 0 && Shown("PausePanel"));
        Tap("OVCPause");
        Assert.True(Time.timeScale == 3 && !Shown("PausePanel"));
        Tap("TapQuit");
        Tap("OK");
        Assert.True(Host.QuitAsked);

        var chest = Host.Active<TreasureObject>().First(t => Reachable(At(t))).treasurePosition;
        Assert.True(WalkTo(() => chest.position, () => !d.map.treasurePositions.Contains(chest)));
        Assert.True(Until(() => Text("Chests") == d.normalTreasureNum.Value + "" && Text("RareChests") == d.rareTreasureNum.Value + ""));
        int opened = d.normalTreasureNum.Value + d.rareTreasureNum.Value, left = d.map.treasurePositions.Count;
        Assert.True(opened > 0);
        Relaunch(); // the run resumes with the chest opened
        Assert.True(Until(() => Ready));
        d = DungeonMgr.Instance.dungeon;
        Assert.Equal(opened, d.normalTreasureNum.Value + d.rareTreasureNum.Value);
        Assert.Equal(left, Host.Active<TreasureObject>().Count);

        Assert.True(WalkTo(() => d.map.goalPosition, () => d.depth.Value == 2 && Ready));
        Assert.Equal(Player.HP, Player.CurrentHP.Value); // a full heal
        Assert.Equal(2, ES2.Load<DungeonData>(SaveMgr.DUNGEON).depth.Value);
        Assert.True(WalkTo(() => d.map.goalPosition, () => Shown("ResultPanel"))); // the last floor: the clear
        Host.Run(3); // the rewards open
        Tap("MoveHome");
        Reach("Home");
        Assert.Equal(2, Gm.day);
        Assert.Contains(1, Gm.clearedPlaceIds);
        Assert.False(ES2.Exists(SaveMgr.DUNGEON));

        Go();
        Tap("TapRetire");
        Tap("OK");
        Reach("Home"); // a retreat costs a day
        Assert.Equal(3, ES2.Load<int>(SaveMgr.DAY));
        Assert.Empty(Host.Errors);
    }
}

public class JobFightTests : JobTest
{
    [Fact]
    public void Fight()
    {
        Boot(); // a first run: the default hero in the first place
        Assert.True(Until(() => Ready));
        Assert.True(WalkTo(() => At(NearestEnemy()), () => Fighting));
        var bm = DungeonMgr.Instance.battleMgr;
        var enemy = bm.enemyUnit;
        Assert.Equal(enemy.Name, Text("EnemyName"));
        Assert.True(Until(() => enemy.CurrentHP.Value < enemy.HP, 3)); // the auto attack fires on its cooldown
        var manual = bm.playerActIconManualParent.GetComponentsInChildren<ActIcon>(); // Power Strike, Guard Up, Heal, Meditate
        int sp = Player.CurrentSP.Value, hp = Player.CurrentHP.Value;
        Tap(manual[1]);
        var buff = Host.Active<BuffIcon>().Single();
        Tap(manual[2]);
        Assert.Equal(Math.Min(Player.HP, hp + (int)(Player.HP * manual[2].act.VAL)), Player.CurrentHP.Value);
        Tap(manual[0]);
        Assert.Equal(sp - 28, Player.CurrentSP.Value);
        Assert.True(Until(() => !Fighting, 30));
        Assert.Equal(enemy.Exp, Gm.core.job.lvStatusMgr.TotalExp);
        Assert.Equal(enemy.Exp, ES2.Load<int>(SaveMgr.EXP));
        Assert.Equal(enemy.Name, Text("TrophyEnemy")); // the first of its kind: trophy points
        Assert.True(Gm.point > 0 && ES2.Load<int>(SaveMgr.POINT) == Gm.point);
        Assert.Equal(1, Gm.defeatEnemy);
        Assert.True(Until(() => !Shown("BattlePanel")));
        Assert.Empty(Host.Active<BuffIcon>());
        var left = buff.RemainTime.Value;
        Host.Run(1);
        Assert.Equal(left, buff.RemainTime.Value); // its countdown ends with it

        Assert.True(WalkTo(() => At(NearestEnemy()), () => Fighting));
        Tap(bm.playerActIconManualParent.GetComponentInChildren<ActIcon>()); // 3 SP left
        Assert.Equal("Not enough SP", Text("NortificationText"));

        ES2.Save(1, SaveMgr.JOBID);
        ES2.Save(new HashSet<int> { 0, 1 }, SaveMgr.CLEAR);
        ES2.Delete(SaveMgr.DUNGEON);
        Relaunch();
        Tap("Place2");
        Go(); // a fixed floor: the boss before the goal is too strong for a new hero
        Assert.True(WalkTo(() => DungeonMgr.Instance.dungeon.map.goalPosition, () => Shown("DeadPanel"), 120));
        Assert.False(ES2.Exists(SaveMgr.DUNGEON)); // the run ends
        Assert.Equal(2, Gm.day);
        Tap("MoveHome");
        Reach("Home");
        Assert.Empty(Host.Errors);
    }
}

public class JobClearTests : JobTest
{
    [Fact]
    public void ClearRewards()
    {
        BootHome(debug: true);
        Go();
        Tap("AddTreasure");
        Tap("AddRareTreasure");
        Tap("AddSkillTreasure");
        Tap("InstantClear");
        Assert.Equal(2, ES2.Load<List<Equipment>>(SaveMgr.EQUIP).Count); // saved at once
        Assert.Single(ES2.Load<List<ActOrb>>(SaveMgr.EQUIPACT));
        var rewards = Host.Active<TreasureTgl>();
        int Opened() => rewards.Count(r => r.openImg.gameObject.activeSelf);
        Assert.Equal(3, rewards.Count);
        Assert.Equal(0, Opened());
        Host.Run(0.5f);
        Assert.Equal(1, Opened()); // one by one
        Host.Run(1.2f);
        Assert.Equal(3, Opened());
        Host.Run(0.6f);
        Tap(rewards[1]);
        var item = rewards[1].equippableTgl.equippable;
        Assert.Equal(item.ToString("t"), Text("RewardTitle"));
        Assert.Equal(item.ToString("d"), Text("RewardText"));
        Assert.Contains(item, Gm.im.equips);
        Assert.Empty(Host.Errors);
    }
}
