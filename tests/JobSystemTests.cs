/*
 * Checks behaviour seen from the player's side: notices and confirm dialogs with their timers,
 * localized words, music and sound effects, saving and resuming a run with restoring from a
 * backup, the store link and ads, and the feel of buttons and the camera. Each test boots through
 * JobTest, moves the host clock with Run, Tick or Until, and reads the screen, Host.Played and the
 * saves. Timings are bracketed on both sides, for example 4.9 s then 0.2 s around a notice's 5 s
 * life.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class JobSystemTests : JobTest
{
    [Fact]
    public void Notices()
    {
        BootHome();
        Open("StatusTab");
        Tap("Equip"); // nothing picked: a notice
        Assert.Equal("Pick an item first", Text("NortificationText"));
        Tap("Nortification(Clone)");
        // One frame lets the tapped notice be removed before its text is read.
        Host.Tick(1f / 30);
        Assert.Null(Text("NortificationText")); // gone on a tap
        Tap("Equip");
        Host.Run(4.9f);
        Assert.NotNull(Text("NortificationText"));
        Host.Run(0.2f);
        Assert.Null(Text("NortificationText")); // gone after 5 s
        NortificationMgr.Instance.Trophy("Slime", "Point 1");
        // 2.9 s then 0.2 s brackets the trophy's 3 s display.
        Host.Run(2.9f);
        Assert.Equal("Slime", Text("TrophyEnemy"));
        Host.Run(0.2f);
        Assert.Null(Text("TrophyEnemy")); // gone after 3 s
        Open("SettingTab");
        Tap("Retire");
        Assert.Equal("Retire and go to the last day?", Text("ConfirmText"));
        Tap("Cancel");
        Assert.False(Shown("Confirm"));
        Tap("Retire");
        Tap("OK"); // runs its action and closes
        Assert.False(Shown("Confirm"));
        // The confirmed retirement moves the game straight to the last day.
        Assert.Equal(GameMgr.BASEDAY, Gm.day);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Words()
    {
        BootHome();
        Assert.Equal("Quiet Forest", Text("PlaceName"));
        Open("SettingTab");
        Tap("OnvalueChangeJP");
        // The language set in the settings is read back here after a relaunch.
        Relaunch();
        Assert.Equal("静かな森", Text("PlaceName"));
        Assert.Equal("マップ", Host.Active<TMPro.TextMeshProUGUI>().First(t => t.transform.parent.name == "MapTab").text);
        // A key with no entry gives the text Not found instead of failing.
        Assert.Equal("Not found", LocalizeMgr.Instance.Get("NO SUCH WORD"));
        var label = Ui.Label(new GameObject("Texts").transform, "TT");
        label.GetComponent<TextLocalizer>().enFontSize = 20;
        Host.Tick(1f / 30);
        // The game is in Japanese after the switch above, so the English size of 20 is not applied
        // and the label keeps 36.
        Assert.Equal(36, label.fontSize); // the English size is for English text
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Sound()
    {
        BootHome();
        Assert.Equal("bgm_home", Host.Played.Last());
        Tap("TapGoBtn");
        Reach("Dungeon");
        var volumes = new List<float>();
        // Volumes are recorded every frame until bgm2 has played and the volume is back at 1, or
        // for at most 4 s.
        Assert.True(Until(() => { volumes.Add(SoundMgr.Instance.BGMVolume); return Host.Played.Contains("bgm2") && SoundMgr.Instance.BGMVolume == 1; }, 4));
        Assert.True(volumes.Min() < 0.5f); // a fade to the place's music
        Assert.Contains("warp", Host.Played);
        Assert.True(Until(() => Ready));
        // Ordering by the negative distance picks the node farthest from the hero, so the walk
        // lasts long enough to hear steps.
        var far = Host.Active<ANode>().OrderBy(n => -((Vector3)(At(n) - At(Player))).magnitude).First();
        int Steps() => Host.Played.Count(s => s == "walking");
        int steps = Steps();
        Host.TapAt(far.x, far.z);
        Host.Run(0.2f);
        Assert.True(Steps() > steps); // footsteps while walking
        // Eight seconds are enough for the walk to end, so the next second must add no footstep.
        Host.Run(8);
        steps = Steps();
        Host.Run(1);
        Assert.Equal(steps, Steps()); // none once stopped
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SaveAndResume()
    {
        BootHome(debug: true);
        Tap("AddPoint1000");
        Tap("AllTech");
        Go();
        Tap("AddTreasure");
        Tap("NextFloor");
        Assert.True(Until(() => Ready && DungeonMgr.Instance.dungeon.depth.Value == 2));
        Assert.True(WalkTo(() => At(NearestEnemy()), () => Fighting));
        Assert.True(Until(() => !Fighting, 30));
        Tap("AddRareActOrb");
        var d = DungeonMgr.Instance.dungeon;
        // The run's state is kept as a tuple; the saved enemy count is compared after the relaunch
        // with the active EnemyUnit objects.
        var run = (d.depth.Value, d.normalTreasureNum.Value, d.map.enemyPositions.Count, Player.CurrentHP.Value, Player.CurrentSP.Value);
        int exp = Gm.core.job.lvStatusMgr.TotalExp, point = Gm.point;
        // The battle panel is awaited so the relaunch happens outside a fight.
        Assert.True(Until(() => !Shown("BattlePanel")));
        Relaunch();
        Assert.True(Until(() => Ready));
        d = DungeonMgr.Instance.dungeon;
        Assert.Equal(run, (d.depth.Value, d.normalTreasureNum.Value, Host.Active<EnemyUnit>().Count, Player.CurrentHP.Value, Player.CurrentSP.Value));
        Assert.Equal((point, exp, DB.Instance.FindAllTech().Count), (Gm.point, Gm.core.job.lvStatusMgr.TotalExp, Gm.tech.learned.Count));
        Assert.Single(Gm.im.ActOrbs);
        Assert.Contains(Gm.trophy.trophies, t => t.owned);

        // The backup keys get known values, then the main save file is overwritten with junk so
        // that loading it fails.
        ES2.Save(70, SaveMgr.POINT2);
        ES2.Save(new List<int> { 2 }, SaveMgr.TROPHY2);
        File.WriteAllText(Path.Combine(save, "sv"), "not a save");
        Relaunch(); // the backup is restored and reported
        Assert.Equal("Title", Scene);
        // Points and trophies now come from the POINT2 and TROPHY2 copies: 70 and [2].
        Assert.Equal(70, Gm.point);
        Assert.Equal(70, ES2.Load<int>(SaveMgr.POINT));
        Assert.Equal(new[] { 2 }, ES2.Load<List<int>>(SaveMgr.TROPHY));
        var db = JObject.Parse(File.ReadAllText(Path.Combine(save, "firebase.json")));
        // The failed load is recorded under the backup branch of the JSON tree with an error text.
        Assert.NotEmpty(db["backup"][FirebaseMgr.Instance.user.uid].First.First["error"].ToString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReviewAndAds()
    {
        BootHome(debug: true);
        Assert.True(AdMgr.Instance.banner.visible); // at home
        Tap("Review");
        Assert.Equal("market://details?id=" + Application.identifier, Host.LastUrl);
        Tap("TapCMBtn");
        Tap("OK");
        // The save started with no points, so the ad's reward reads exactly 10.
        Assert.Equal(10, Gm.point);
        Assert.Equal(10, ES2.Load<int>(SaveMgr.POINT));
        Assert.False(Shown("TapCMBtn"));
        Go();
        Assert.False(AdMgr.Instance.banner.visible); // hidden in the dungeon
        Relaunch();
        Host.Run(5);
        Assert.False(Shown("TapCMBtn")); // the wait for the next
        // lastShowCM is kept across the relaunch and is under a minute old, so the ad button stays
        // hidden after 5 s.
        Assert.True(AdMgr.Instance.lastShowCM > System.DateTime.Now.AddMinutes(-1));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Feel()
    {
        // Saving any key makes a save exist without a hero, so Boot lands on Title rather than a
        // first run.
        ES2.Save(0, SaveMgr.POINT);
        Boot();
        var start = Host.Active<BtnAnim>().Single();
        ((IPointerDownHandler)start).OnPointerDown(null);
        Host.Run(0.1f);
        Assert.Equal(1.5f, start.transform.localScale.x); // a press
        Assert.Contains("button", Host.Played);
        ((IPointerUpHandler)start).OnPointerUp(null);
        Host.Run(0.1f);
        Assert.Equal(1, start.transform.localScale.x); // springs back
        var cam = Camera.main.transform;
        Tap("Start");
        Host.Run(3.1f);
        var look = new Vector3(3, 1, 0) - cam.position;
        // The camera's normalized forward must be within 0.01 of the direction to the point (3, 1,
        // 0).
        Assert.True((cam.forward - look / look.magnitude).magnitude < 0.01f); // looks at the menu
        ES2.Save(1, SaveMgr.JOBID);
        Relaunch();
        var home = Camera.main.transform.position;
        Host.Run(1);
        Assert.NotEqual(home, Camera.main.transform.position); // moves round home
        Go();
        Host.Run(3);
        var p = Player.transform.position;
        // The camera is expected within 0.5 of the hero's position offset by 5 up and 7 back.
        Assert.True((Camera.main.transform.position - new Vector3(p.x, p.y + 5, p.z - 7)).magnitude < 0.5f); // follows the hero
        Assert.Empty(Host.Errors);
    }
}
