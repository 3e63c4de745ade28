/*
 * Works the Home menus, namely status and equipment, techs, the score screen after a retirement,
 * settings, point purchases and the gift import, by seeding ES2 keys, tapping objects by name and
 * reading texts, saves and the firebase.json tree in the save folder. Values saved after a boot
 * show up only after Relaunch, so most tests save, relaunch and then act. Listed ticks one frame
 * so the status panel can rebuild before it is read. Firebase reads the file anew on each call and
 * gives an empty object when the file is absent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class JobMenuTests : JobTest
{
    /// <summary>The items the status panel lists now.</summary>
    static List<EquippableTgl> Listed()
    {
        Host.Tick(1f / 30);
        // Other EquippableTgl objects can be active under other parents, so only the children of
        // the Equippables object count.
        return Host.Active<EquippableTgl>().Where(t => t.transform.parent.name == "Equippables").ToList();
    }

    /// <summary>The database stand-in's tree.</summary>
    static JObject Firebase(string save) => File.Exists(Path.Combine(save, "firebase.json"))
        ? JObject.Parse(File.ReadAllText(Path.Combine(save, "firebase.json"))) : new JObject();

    [Fact]
    public void Equip()
    {
        BootHome();
        var none = new List<int>();
        ES2.Save(new List<Equipment> { new Equipment(1, Equippable.Rarity.Normal, none), new Equipment(6, Equippable.Rarity.Rare, none),
            new Equipment(11, Equippable.Rarity.Magic, none), new Equipment(3, Equippable.Rarity.Normal, none) }, SaveMgr.EQUIP);
        ES2.Save(new List<ActOrb> { new ActOrb(11), new ActOrb(12), new ActOrb(13) }, SaveMgr.EQUIPACT);
        // The items are saved after the first boot, so this relaunch is what loads them into the
        // status panel.
        Relaunch();
        Open("StatusTab");
        Assert.StartsWith("Job:Adventurer Lv:1", Text("StatusText"));
        Tap("Equip");
        Assert.Equal("Pick an item first", Text("NortificationText"));
        Tap("Slot1"); // the weapons, newest first, the first picked
        // Slot 1 lists three of the four saved items in reverse save order; item 3 is absent here
        // and is the one auto-equip later puts in slot 3.
        Assert.Equal(new[] { 11, 6, 1 }, Listed().Select(t => ((Equipment)t.equippable).id));
        Assert.Equal(Listed()[0].equippable.ToString("t"), Text("DescTitle"));
        Tap("SortRare");
        // SortRare puts the rare item 6 ahead of the magic 11 and the normal 1.
        Assert.Equal(new[] { 6, 11, 1 }, Listed().Select(t => ((Equipment)t.equippable).id));
        Tap("Equip");
        var sword = Gm.core.EquippedByslot(1);
        Assert.Equal(6, ((Equipment)sword).id);
        Assert.Contains("ATK:32(+10)", Text("StatusText"));
        Tap("Equip"); // again: it stays on
        // A second Equip on the same item keeps the same object in slot 1, and the save records
        // slot 1 for item 6.
        Assert.Same(sword, Gm.core.EquippedByslot(1));
        Assert.Equal(1, ES2.Load<List<Equipment>>(SaveMgr.EQUIP).Single(e => e.id == 6).equippedSlot);
        Tap("TapAutoEquip");
        // Auto-equip fills slot 3 with item 3, the one item that slot 1 did not list.
        Assert.Equal(3, ((Equipment)Gm.core.EquippedByslot(3)).id);

        Tap(Host.Active<ActOrbKindTgl>()[1]); // the green orbs
        // Only orb 12 is green, so the filtered list has one entry, and the favourite tick below
        // lands on that orb.
        Assert.Equal(new[] { Act.Color.Green }, Listed().Select(t => ((ActOrb)t.equippable).act.color));
        Tap("OVCFavoriteTgl");
        Assert.True(ES2.Load<List<ActOrb>>(SaveMgr.EQUIPACT).Single(o => o.act.id == 12).favorite);
        Tap("TapAllActOrbTgl"); // destroy mode: tick orbs
        // The count is the three saved orbs against a limit of 100; PickPlace shows that more than
        // 100 blocks the dungeon.
        Assert.Equal("3/100", Text("ActOrbNum"));
        Tap("SortNew");
        Assert.DoesNotContain(Listed(), t => t.GetComponent<UnityEngine.UI.Toggle>().isOn); // still nothing ticked
        // Every listed orb gets ticked, the favourite included, so the destroy below is refused as
        // a whole.
        Listed().ForEach(Tap);
        Tap("Equip");
        Tap("OK");
        Assert.Equal("Favourites cannot be destroyed", Text("NortificationText"));
        // The refusal destroys nothing, so all three orbs remain.
        Assert.Equal(3, Gm.im.ActOrbs.Count());
        // Unticking the favourite leaves two orbs ticked, which the confirm text then reports.
        Tap(Listed().Single(t => ((ActOrb)t.equippable).favorite));
        Tap("Equip");
        Assert.EndsWith(" 2", Text("ConfirmText"));
        Tap("OK");
        // Only the favourite orb 12 survives the destroy.
        Assert.Equal(12, ES2.Load<List<ActOrb>>(SaveMgr.EQUIPACT).Single().act.id);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LearnTechs()
    {
        // The points are saved before the boot, so Home starts with 100.
        ES2.Save(100, SaveMgr.POINT);
        BootHome();
        Open("TechTab");
        float Tint(string tech) => Host.Active<TechTgl>().Single(t => t.name == tech).image.color.r;
        // The red channel of each tech's tint encodes its state: 1 for learned, 150/255 for
        // learnable, 50/255 for locked.
        Assert.Equal(new[] { 1, 150 / 255f, 50 / 255f }, new[] { Tint("Tech1"), Tint("Tech6"), Tint("Tech9") }); // learned, learnable, locked
        Tap("Tech9");
        Assert.Equal("Not open yet", Text("NortificationText"));
        Tap("Tech6"); // two more days
        Assert.Contains("Price 20", Text("ConfirmText"));
        Tap("OK");
        // The price of 20 is taken from 100, leaving 80 in the save.
        Assert.Equal(80, ES2.Load<int>(SaveMgr.POINT));
        // Learning Tech6 turns Tech9 from locked to learnable.
        Assert.Equal(new[] { 1, 150 / 255f }, new[] { Tint("Tech6"), Tint("Tech9") });
        Tap("Tech6");
        Assert.Equal("Already learned", Text("NortificationText"));
        Relaunch();
        Assert.Equal("11", Text("RemainDay")); // day 1 of 12
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Score()
    {
        // Home is booted first and the save filled after it, so the relaunch below starts from
        // these values.
        BootHome();
        var sword = new Equipment(1, Equippable.Rarity.Normal, new List<int>(), 1);
        ES2.Save(new List<Equipment> { sword }, SaveMgr.EQUIP);
        ES2.Save(new List<ActOrb> { new ActOrb(11) }, SaveMgr.EQUIPACT);
        ES2.Save(40, SaveMgr.DEFEATNUM);
        ES2.Save(50, SaveMgr.DEFEATMAXPOINT);
        ES2.Save(new HashSet<int> { 102 }, SaveMgr.CLEARTMP);
        ES2.Save(5, SaveMgr.DAY);
        ES2.Save(7, SaveMgr.POINT);
        Relaunch();
        Tap("ForceRetire");
        Reach("Score");
        Assert.Equal("Adventurer", Text("Job"));
        Assert.Equal("27", Text("ATK")); // with the sword still on
        Assert.EndsWith("Points gained 60", Text("Point")); // 40 kills x 1.5
        // The 7 saved points plus the 60 gained give 67.
        Assert.Equal(67, ES2.Load<int>(SaveMgr.POINT));
        Assert.False(ES2.Exists(SaveMgr.JOBID)); // the hero is gone
        // Retiring removes the hero and all equipment and resets the day to 1, but the one skill
        // orb is kept.
        Assert.Empty(ES2.Load<List<Equipment>>(SaveMgr.EQUIP));
        Assert.Single(ES2.Load<List<ActOrb>>(SaveMgr.EQUIPACT));
        Assert.Equal(1, ES2.Load<int>(SaveMgr.DAY));
        var ending = LocalizeMgr.Instance.Get("S12"); // the blue gate was cleared
        Assert.Equal(ending, Text("LastWord"));
        Tap("TapTweet");
        Host.Run(1.1f);
        // The post starts with the ending text and ends with the path of the picture, which is
        // then checked on disk.
        Assert.StartsWith(ending + " #", SWorker.SocialWorker.LastPost);
        Assert.EndsWith(" " + Application.persistentDataPath + "/tweet.png", SWorker.SocialWorker.LastPost);
        Assert.True(File.Exists(Path.Combine(save, "tweet.png")));
        Tap("TapOK");
        Reach("Title");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Settings()
    {
        ES2.Save(42, SaveMgr.POINT);
        BootHome();
        Open("SettingTab");
        Assert.Equal("42 point", Text("Point"));
        Assert.Equal(new[] { "60 Point", "480 Point", "1800 Point", "4900 Point " }, Host.Active<PurchaseBtn>().Select(p => p.content.text));
        // Host.Set returns true only when it found a slider of that name and set it.
        Assert.True(Host.Set("PointerUpBGMSlider", 0.25f));
        Assert.True(Host.Set("PointerUpSESlider", 0.5f));
        Tap("OnvalueChangeJP");
        Assert.Equal(GameMgr.Lang.JP, Gm.lang);
        Tap("Help");
        Assert.Equal("http://help.example/lr-help-jp/", Host.LastUrl);
        // Four taps on the secret button are not enough; the fifth opens the panel.
        for (int i = 0; i < 4; i++) Tap("TapSecretBtn");
        Assert.False(Shown("SecretPanel"));
        Tap("TapSecretBtn");
        Assert.True(Shown("SecretPanel")); // five taps
        Tap("TapExportBtn");
        // The export writes the current 42 points under the user's uid.
        Assert.Equal(42, (int)Firebase(save)["export"][FirebaseMgr.Instance.user.uid]["havePoint"]);
        Tap("Quit");
        Assert.True(Host.QuitAsked);
        Tap("Retire");
        Tap("OK");
        // The run gives the retirement time to move to Home before it is checked.
        Host.Run(1.5f);
        Reach("Home");
        Open("SettingTab"); // while the music fades in: nothing is saved
        Assert.Equal(GameMgr.BASEDAY, ES2.Load<int>(SaveMgr.DAY)); // to the last day
        // The volumes are saved as one list, BGM first, then SE.
        Assert.Equal(new[] { 0.25f, 0.5f }, ES2.Load<List<float>>(SaveMgr.VOLUME));
        Relaunch(); // the volumes and language are kept
        Open("SettingTab");
        Assert.Equal((0.25f, 0.5f), (SoundMgr.Instance.BGMVolume, SoundMgr.Instance.SEVolume));
        Assert.True(Host.Active<UnityEngine.UI.Toggle>().Single(t => t.name == "OnvalueChangeJP").isOn);
        Tap("Retire");
        Tap("OK");
        // Retiring again while already on the last day leads to the score screen rather than Home.
        Reach("Score"); // on the last day
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyPoints()
    {
        BootHome();
        Open("SettingTab");
        var pack = Host.Active<PurchaseBtn>()[1]; // 960, half of it given
        Tap(pack); // the store answers unpaid
        Assert.Equal(0, Gm.point);
        // The flag is static, so finally resets it even if the tap throws and later tests see the
        // store answer unpaid again.
        UnityPurchasing.approvePurchases = true;
        try { Tap(pack); }
        finally { UnityPurchasing.approvePurchases = false; }
        Assert.Equal(480, Gm.point);
        Assert.Equal(480, ES2.Load<int>(SaveMgr.POINT));
        // POINT2 gets the same total as POINT; SaveAndResume restores points from POINT2 when the
        // main save is broken.
        Assert.Equal(480, ES2.Load<int>(SaveMgr.POINT2));
        Assert.Equal("480 point", Text("Point"));
        Assert.Equal("Get: 480 point", Text("NortificationText"));
        var log = (JObject)Firebase(save)["purchase"][FirebaseMgr.Instance.user.uid];
        // The purchase log holds exactly one entry for this user, with the value 480.
        Assert.Equal(480, (int)log.Properties().Single().Value["val"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Online()
    {
        BootHome();
        Assert.NotNull(FirebaseAuth.DefaultInstance.CurrentUser); // signed in
        var uid = FirebaseMgr.Instance.user.uid;
        Open("SettingTab");
        Assert.Equal("User Id: " + uid, Text("UserId"));
        for (int i = 0; i < 5; i++) Tap("TapSecretBtn");
        Tap("TapImportBtn");
        // The import answers after some frames, so the notice is polled rather than read at once.
        Assert.True(Until(() => Text("NortificationText") == "Not found")); // no gift
        var db = Firebase(save);
        // The gift is written straight into the JSON file, so the next import finds 30 points
        // waiting.
        db["present"] = new JObject { [uid] = new JObject { ["received"] = false, ["val"] = 30 } };
        File.WriteAllText(Path.Combine(save, "firebase.json"), db.ToString());
        Tap("TapImportBtn");
        // Both the points and the removal of TapBlock are awaited, so the import has fully
        // finished.
        Assert.True(Until(() => Gm.point == 30 && !Shown("TapBlock")));
        Assert.Equal("30 point", Text("Point"));
        Assert.Equal(30, ES2.Load<int>(SaveMgr.POINT));
        Assert.True((bool)Firebase(save)["present"][uid]["received"]);
        // Six seconds outlast the five-second notice, so the Not found awaited next must be a new
        // one.
        Host.Run(6);
        Tap("TapImportBtn"); // taken already
        Assert.True(Until(() => Text("NortificationText") == "Not found"));
        Assert.Equal(30, Gm.point);
        Relaunch(); // the same user id
        Assert.Equal(uid, FirebaseMgr.Instance.user.uid);
        Assert.Empty(Host.Errors);
    }
}
