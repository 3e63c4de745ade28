/*
 * Drives the debug buttons of Home and the dungeon through the JobTest helpers and checks each one
 * against the ES2 saves, the screen texts and the JSON tree the app writes to firebase.json in the
 * save folder. Each test boots with debug on so those buttons exist, then taps them by name in a
 * fixed order. Later asserts read what earlier taps left, such as the point total, the orb list or
 * the floor's remaining enemies, so the steps cannot be reordered freely. Both tests end by
 * asserting that the host logged no errors.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class JobDebugTests : JobTest
{
    [Fact]
    public void DebugHome()
    {
        BootHome(debug: true);
        Tap("AddPoint1000");
        // The save starts with no points here, so one AddPoint1000 tap reads back as exactly 1000.
        Assert.Equal(1000, ES2.Load<int>(SaveMgr.POINT));
        Tap("ShowPoint");
        Assert.Equal("1005", Text("NortificationText"));
        Tap("AddDay1");
        Assert.Equal(2, ES2.Load<int>(SaveMgr.DAY));
        Tap("AllTech");
        Assert.Equal(DB.Instance.FindAllTech().Count, ES2.Load<List<int>>(SaveMgr.TECH).Count);
        Tap("DeleteTech");
        Assert.Equal(new[] { 1 }, ES2.Load<List<int>>(SaveMgr.TECH));
        Tap("SendFirebase1");
        Tap("SendFirebase2");
        Tap("SendFirebase3");
        // The three sends write to three branches of the JSON tree, each keyed by the signed-in
        // uid: export, backup and purchase; First.First steps into the first entry under the uid
        // to read its fields.
        var db = JObject.Parse(File.ReadAllText(Path.Combine(save, "firebase.json")));
        var uid = FirebaseMgr.Instance.user.uid;
        Assert.NotNull(db["export"][uid]);
        Assert.Equal("STACKTRACE TEST", (string)db["backup"][uid].First.First["error"]);
        Assert.Equal(9999, (int)db["purchase"][uid].First.First["val"]);
        Tap("AllPlaceClear");
        Assert.Contains(3, ES2.Load<HashSet<int>>(SaveMgr.CLEAR));
        // Clearing the places makes a third place toggle appear, where PickPlace shows only two
        // with places 0 and 1 cleared.
        Assert.Equal(3, Host.Active<PlaceTgl>().Count);
        Tap("ResetPlaceClear");
        Assert.Empty(Gm.clearedPlaceIds);
        Tap("AddRandomPlaceEffect");
        Assert.Equal(2, Text("PlaceEffects").Split('\n').Length);
        Tap("AddEquipment");
        Tap("AddAllEquipment");
        // One item comes from AddEquipment and one from AddAllEquipment for each id GenAllEquipIds
        // returns, so 20 ids would give 21 saved items.
        Assert.Equal(1 + DB.Instance.GenAllEquipIds().Count, ES2.Load<List<Equipment>>(SaveMgr.EQUIP).Count);
        Tap("AddActOrbs");
        Tap("AddRareActOrb");
        // AddActOrbs saves one orb per entry of GenAllActOrbs and AddRareActOrb appends one more,
        // which is why the last one is the rare one.
        var orbs = ES2.Load<List<ActOrb>>(SaveMgr.EQUIPACT);
        Assert.Equal(DB.Instance.GenAllActOrbs().Count + 1, orbs.Count);
        Assert.Equal(Equippable.Rarity.Rare, orbs.Last().rarity);
        Tap("AddActOrb");
        // This AddActOrb is counted in the manager's live list against the saved list read before
        // the tap, so the count is one higher.
        Assert.Equal(orbs.Count + 1, Gm.im.ActOrbs.Count());
        Tap("RemoveActOrbs");
        Assert.Empty(Gm.im.ActOrbs);
        // The point total is read first, so CM is checked as a gain of 10 whatever the earlier
        // taps left.
        int point = Gm.point;
        Tap("CM"); // (Review: see JobSystemTests.ReviewAndAds)
        Assert.Equal(point + 10, Gm.point);
        Tap("TapTweet");
        // Running a little over a second gives the tweet time to post before LastPost is read.
        Host.Run(1.1f);
        Assert.StartsWith("test #", SWorker.SocialWorker.LastPost);
        Assert.EndsWith(" " + Application.persistentDataPath + "/tweet.png", SWorker.SocialWorker.LastPost);
        Tap("DeleteSave");
        // sv is the save file that SaveAndResume overwrites in the save folder, so DeleteSave
        // removes the whole save.
        Assert.False(ES2.Exists("sv"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DebugDungeon()
    {
        BootHome(debug: true);
        Go();
        var d = DungeonMgr.Instance.dungeon;
        int Exp() => Gm.core.job.lvStatusMgr.TotalExp;
        // Counting every active EnemyUnit includes beaten ones, so a kill alone does not lower
        // this sum; only the two map-wide taps below bring it to zero.
        int FloorExp() => Host.Active<EnemyUnit>().Sum(e => e.Exp); // the beaten ones still stand there
        // Walks cell by cell towards the nearest reachable enemy until a fight starts.
        Assert.True(WalkTo(() => At(NearestEnemy()), () => Fighting));
        Tap("InstantKill");
        Assert.True(DungeonMgr.Instance.battleMgr.enemyUnit.IsDead.Value);
        Assert.True(Until(() => !Shown("BattlePanel")));
        Tap("AllHeal");
        Assert.Equal(Player.HP, Player.CurrentHP.Value);
        int exp = Exp(), left = FloorExp();
        Tap("AddExpInAllMap");
        Host.Tick(1f / 30);
        // AddExpInAllMap pays this floor's remaining exp once per floor of the place: with 12 exp
        // left and a depth of 3, the total rises by 36.
        Assert.Equal(exp + left * d.place.depth, Exp()); // as if every floor were like this one
        Assert.Equal(0, FloorExp());
        Tap("NextFloor");
        Assert.True(Until(() => Ready && d.depth.Value == 2));
        exp = Exp();
        left = FloorExp();
        Tap("AllKillSameFloorEnemyFromBtn");
        Host.Tick(1f / 30);
        // AllKillSameFloorEnemyFromBtn pays this floor only once, so the gain equals left and the
        // floor sum drops to zero; the tuple checks both at once.
        Assert.Equal((exp + left, 0), (Exp(), FloorExp()));
        Tap("Exp100");
        Assert.Equal(exp + left + 100, Exp());
        int chests = d.normalTreasureNum.Value, rare = d.rareTreasureNum.Value;
        Tap("AddTreasure");
        Tap("AddRareTreasure");
        Tap("AddSkillTreasure");
        // The skill treasure is counted in actOrbNum, which is still zero this run, so it reads
        // exactly 1.
        Assert.Equal((chests + 1, rare + 1, 1), (d.normalTreasureNum.Value, d.rareTreasureNum.Value, d.actOrbNum.Value));
        Tap("AddTreasureInAllMap");
        // The map-wide tap must add more than the two chests added just above.
        Assert.True(d.normalTreasureNum.Value + d.rareTreasureNum.Value > chests + rare + 2);
        Tap("InstantClear");
        Assert.True(Shown("ResultPanel"));
        // The result panel shows one TreasureTgl for each normal and rare chest, plus one for the
        // single skill orb collected above.
        Assert.Equal(d.normalTreasureNum.Value + d.rareTreasureNum.Value + 1, Host.Active<TreasureTgl>().Count);
        // Five seconds let the rewards finish opening one by one before the error log is checked.
        Host.Run(5);
        Assert.Empty(Host.Errors);
    }
}
