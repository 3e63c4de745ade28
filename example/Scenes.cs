// The scene builders: each makes the objects its scene holds, wired as the scripts' fields ask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Count of hero models and hero icons; Boot makes Player0 to Player2 and PlayerIcon0 to
    /// PlayerIcon2.
    /// </summary>
    public const int Avatars = 3;

    /// <summary>
    /// Register ties each scene name to the builder that fills it. Boot's builder captures the
    /// debug flag from the command line.
    /// </summary>
    public static void Register(bool debug)
    {
        Host.Register("Boot", () => Boot(debug));
        Host.Register("Title", Title);
        Host.Register("Home", Home);
        Host.Register("Dungeon", DungeonScene.Build);
        Host.Register("Score", Score);
    }

    // ---- Boot: the managers that last the whole game, on one object ----
    static readonly Type[] Tables = {
        typeof(PlaceDB), typeof(PlayerDB), typeof(LevelDB), typeof(EnemyDB), typeof(ActDB), typeof(EffectDB),
        typeof(ActEffectDB), typeof(EquipDB), typeof(TechDB), typeof(TrophyDB), typeof(TalentDB),
        typeof(PlayerGenerateDB), typeof(LocalizeDB),
    };

    /// <summary>
    /// Boot puts every lasting manager on one "Game" object: first the data tables, then `DB`, then
    /// the managers. The object is switched on only at the end.
    /// </summary>
    static void Boot(bool debug)
    {
        var go = new GameObject("Game");
        go.SetActive(false); // Awake runs once everything is wired, in the order added
        var dir = Path.Combine(AppContext.BaseDirectory, "Data");
        foreach (var type in Tables)
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(dir, type.Name + ".json")), go.AddComponent(type));
        // `DB` is added after every table, so the tables are already on the object when it is
        // added.
        go.AddComponent<DB>();
        go.AddComponent<LocalizeMgr>();
        var sound = go.AddComponent<SoundMgr>();
        go.AddComponent<SaveMgr>();
        var image = go.AddComponent<ImageMgr>();
        go.AddComponent<FirebaseMgr>();
        go.AddComponent<AdMgr>();
        go.AddComponent<ReviewMgr>();
        var nort = go.AddComponent<NortificationMgr>();
        // The debug flag from `--debug` ends up on `GameMgr`.
        go.AddComponent<GameMgr>().debugMode = debug;
        go.AddComponent<Bootstrap>();

        var t = go.transform;
        var prefabs = Ui.Go("BootPrefabs", t);
        // The prefab holder is inactive, so hero models and notice templates under it never show
        // themselves.
        prefabs.SetActive(false);

        // sound: home, last day, then one per place music id
        int bgms = Math.Max(SoundMgr.BGM.LAST, go.GetComponent<PlaceDB>().Rows.Max(r => r._bgm)) + 1;
        sound.bgms = Enumerable.Range(0, bgms).Select(i => Ui.Clip(i == SoundMgr.BGM.STAY ? "bgm_home" : i == SoundMgr.BGM.LAST ? "bgm_last" : "bgm" + i)).ToList();
        sound.attacks = new List<AudioClip> { Ui.Clip("attack1"), Ui.Clip("attack2") };
        sound.button = Ui.Clip("button");
        sound.heal = Ui.Clip("heal");
        sound.dead = Ui.Clip("dead");
        sound.crit = Ui.Clip("crit");
        sound.guard = Ui.Clip("guard");
        sound.evade = Ui.Clip("evade");
        sound.openTreasure = Ui.Clip("openTreasure");
        sound.rareGet = Ui.Clip("rareGet");
        sound.uniqueGet = Ui.Clip("uniqueGet");
        sound.warp = Ui.Clip("warp");
        sound.walking = Ui.Clip("walking");
        sound.dropSkill = Ui.Clip("dropSkill");

        // art, named as the tables name it
        var acts = go.GetComponent<ActDB>().Rows.Select(r => Ui.Spr(r._image2)).ToList();
        image.acts = acts;
        // An atlas named "acts" holds the same list of act sprites.
        image.acts2 = new UnityEngine.U2D.SpriteAtlas { name = "acts", sprites = acts };
        // Talent sprites talent0 up to the highest `_img`, so a talent's `_img` is its index.
        image.talents = Enumerable.Range(0, go.GetComponent<TalentDB>().Rows.Max(r => r._img) + 1).Select(i => Ui.Spr("talent" + i)).ToList();
        var equips = go.GetComponent<EquipDB>().Rows;
        // Weapon rows and all other kinds form separate lists of distinct image names, in
        // first-seen order.
        image.weapons = equips.Where(r => r._kind == (int)Equipment.Kind.Weapon).Select(r => r._image).Distinct().Select(Ui.Spr).ToList();
        image.gears = equips.Where(r => r._kind != (int)Equipment.Kind.Weapon).Select(r => r._image).Distinct().Select(Ui.Spr).ToList();
        image.players = Enumerable.Range(0, Avatars).Select(i => PlayerPrefab("Player" + i, prefabs.transform)).ToList();
        image.playerIcons = Enumerable.Range(0, Avatars).Select(i => Ui.Spr("PlayerIcon" + i)).ToList();

        // notices and the confirm dialog
        var canvas = Ui.Go("Canvas", t).transform;
        var n = Ui.Btn("Nortification", prefabs.transform);
        Ui.Tmp("NortificationText", n.transform);
        var tr = Ui.Btn("TrophyNortification", prefabs.transform).gameObject.AddComponent<NortificationTrophyBtn>();
        tr.enemyName = Ui.Tmp("TrophyEnemy", tr.transform);
        tr.point = Ui.Tmp("TrophyPoint", tr.transform);
        var confirm = Ui.Add<Confirm>("Confirm", canvas);
        confirm.content = Ui.Tmp("ConfirmText", confirm.transform);
        confirm.ok = Ui.Btn("OK", confirm.transform);
        Ui.Label(confirm.ok.transform, "OK");
        // Cancel only hides the dialog; what OK does is left to whoever opens it.
        Ui.Label(Ui.Btn("Cancel", confirm.transform, () => confirm.gameObject.SetActive(false)).transform, "CANCEL");
        // The confirm dialog starts hidden.
        confirm.gameObject.SetActive(false);
        // `NortificationMgr`'s fields are set by name through `Ui.Set`, not by direct assignment.
        Ui.Set(nort, "nortificationPrefab", n.gameObject);
        Ui.Set(nort, "nortificationParent", Ui.Go("Nortifications", canvas));
        Ui.Set(nort, "trophyPrefab", tr.gameObject);
        Ui.Set(nort, "trophyParent", Ui.Go("Trophies", canvas));
        Ui.Set(nort, "confirm", confirm);

        // Switching the object on now runs `Awake` on the components, in the order they were
        // added.
        go.SetActive(true);
    }

    // A hero: the unit, its walking, its box, and the model that animates.
    static GameObject PlayerPrefab(string name, Transform parent)
    {
        // PlayerPrefab makes one hero template: `PlayerUnit`, `Movable`, a `BoxCollider`, and an
        // `Animator` on a child named Model.
        var p = Ui.Go(name, parent);
        p.AddComponent<PlayerUnit>();
        p.AddComponent<Movable>();
        p.AddComponent<BoxCollider>();
        Ui.Add<Animator>("Model", p.transform);
        return p;
    }

    // ---- Title: make a hero ----
    static void Title()
    {
        // The title camera has a rest position and two look targets: one up at the start, and one
        // to the side for the hero menu.
        var ctr = MainCamera().AddComponent<CameraCtr>();
        ctr.defaultCameraPos = Ui.Go("CameraPos").transform;
        ctr.defaultCameraPos.position = new Vector3(0, 2, -6);
        ctr.startLookTarget = Ui.Go("StartLook");
        ctr.startLookTarget.transform.position = new Vector3(0, 4, 0);
        ctr.menuLookTarget = Ui.Go("MenuLook");
        ctr.menuLookTarget.transform.position = new Vector3(3, 1, 0);

        var canvas = Ui.Go("Canvas").transform;
        var mgr = Ui.Add<PlayerGenMgr>("PlayerGenMgr", canvas);
        var t = mgr.transform;
        mgr.avatorParent = Ui.Go("AvatorParent");
        mgr.avator = Ui.Go("Avator", mgr.avatorParent.transform);
        mgr.leftCanvas = Ui.Go("LeftCanvas", t);
        var left = mgr.leftCanvas.transform;
        mgr.genPlayerParent = Ui.Add<ToggleGroup>("GeneratedPlayers", left).gameObject;
        mgr.talentParent = Ui.Add<ToggleGroup>("Talents", left).gameObject;
        mgr.playerDescriptionTitle = Ui.Tmp("JobTitle", left);
        mgr.talentTitle = Ui.Tmp("TalentTitle", left);
        mgr.talentDesc = Ui.Tmp("TalentDesc", left);
        mgr.goBtn = Ui.Btn("GoHome", left, mgr.GoHome).gameObject;
        mgr.goBtn.AddComponent<BtnAnim>();

        // The hero toggle template shows an icon and five hidden stars.
        var hero = Ui.Tgl("GeneratedPlayerTgl", Ui.PrefabRoot().transform);
        hero.gameObject.AddComponent<CanvasGroup>();
        var g = hero.gameObject.AddComponent<GeneratedPlayerTgl>();
        g.img = Ui.Img("Icon", hero.transform);
        g.stars = Stars(hero.transform);
        mgr.genPlayerPrefab = hero.gameObject;
        mgr.talentPrefab = TalentPrefab();
        mgr.talentNoPrefab = Ui.Tgl("LockedTalentTgl", Ui.PrefabRoot().transform).gameObject;
        Ui.Img("Lock", mgr.talentNoPrefab.transform);

        var tiers = Ui.Add<ToggleGroup>("Tiers", t);
        // `PlayerGenerateDB` is found on the Game object Boot made, so Boot must have run first.
        // Each row gets a tier toggle in the Tiers group.
        mgr.playerGenTierTgls = UnityEngine.Object.FindObjectOfType<PlayerGenerateDB>().Rows.Select(r =>
        {
            var tg = Ui.Tgl("Tier" + r._uid, tiers.transform, tiers);
            tg.gameObject.AddComponent<PlayerGenTgl>().id = r._uid;
            tg.gameObject.SetActive(false); // shown by Start
            return tg;
        }).ToList();
        // Start shows the tier toggles, then turns the camera to the menu target.
        var start = Ui.Btn("Start", t, () => { mgr.EnableTierTgls(); ctr.LookMenu(); });
        start.gameObject.AddComponent<BtnAnim>();
        Ui.Label(start.transform, "START");
    }

    /// <summary>
    /// Stars makes five "*" texts under the parent, each hidden.
    /// </summary>
    static List<GameObject> Stars(Transform parent) => Enumerable.Range(1, 5).Select(i =>
    {
        var s = Ui.Tmp("Star", parent);
        s.text = "*";
        s.gameObject.SetActive(false);
        return s.gameObject;
    }).ToList();

    /// <summary>
    /// TalentPrefab builds a talent toggle with a background and five hidden stars; both Title and
    /// Score use it.
    /// </summary>
    static GameObject TalentPrefab()
    {
        var tg = Ui.Tgl("StatusTalentTgl", Ui.PrefabRoot().transform);
        var st = tg.gameObject.AddComponent<StatusTalentTgl>();
        st.bg = Ui.Img("Bg", tg.transform);
        st.stars = Stars(tg.transform);
        return tg.gameObject;
    }

    /// <summary>
    /// The "MainCamera" tag lets Unity's `Camera.main` find this camera.
    /// </summary>
    internal static GameObject MainCamera()
    {
        var go = Ui.Add<Camera>("MainCamera").gameObject;
        go.tag = "MainCamera";
        return go;
    }

    // ---- Home: the menu with its four panels ----
    static void Home()
    {
        // The home camera sits at (0, 2, -8), and `CameraMove` targets an empty centre object.
        var camGo = MainCamera();
        var sky = camGo.AddComponent<Skybox>();
        var center = Ui.Go("HomeCenter");
        camGo.transform.position = new Vector3(0, 2, -8);
        camGo.AddComponent<CameraMove>().target = center.transform;

        var canvas = Ui.Go("Canvas").transform;
        var home = Ui.Add<HomeMgr>("HomeMgr", canvas);
        home.lastSky = sky;
        // An empty material named LastSkybox, kept on `HomeMgr` with the camera's `Skybox`.
        home.lastSkybox = new Material { name = "LastSkybox" };
        var menu = Ui.Add<ToggleGroup>("Menu", canvas);
        var names = new[] { "Map", "Status", "Tech", "Setting" };
        home.menuTgls = names.Select(n =>
        {
            var tg = Ui.Tgl(n + "Tab", menu.transform);
            var anim = tg.gameObject.AddComponent<MenuBtnAnim>();
            anim.btn = Ui.Img("Icon", tg.transform);
            Ui.Label(tg.transform, n.ToUpper());
            return tg;
        }).ToList();
        // The Map tab is switched on before the group is set, so it is the one that starts on.
        home.menuTgls[0].isOn = true;
        home.menuTgls.ForEach(z => z.group = menu);
        home.menuPanels = names.Select(n => Ui.Go(n + "Panel", canvas)).ToList();
        MapPanel(home.menuPanels[0].transform);
        StatusPanel(home.menuPanels[1].transform);
        TechPanel(home.menuPanels[2].transform);
        SettingPanel(home.menuPanels[3].transform);
        // Only the Map panel stays active; panels 1 to 3 start hidden. The order of names matches
        // tabs to panels.
        home.menuPanels.Skip(1).ToList().ForEach(z => z.SetActive(false));
        Ui.Btn("ForceRetire", canvas, home.ForceRetire);
        home.debugPanel = Ui.DebugPanel(canvas);
    }

    static void MapPanel(Transform t)
    {
        var map = t.gameObject.AddComponent<MapCtr>();
        map.normalMap = Ui.Go("NormalMap", t);
        map.lastDayMap = Ui.Go("LastDayMap", t);
        map.lastDayMap.SetActive(false);
        var group = t.gameObject.AddComponent<ToggleGroup>();
        map.placeTgls = UnityEngine.Object.FindObjectOfType<PlaceDB>().Rows.Select(r =>
        {
            // Places with uid above 100 go on the last-day map; the rest go on the normal map. All
            // share one group.
            var tg = Ui.Tgl("Place" + r._uid, (r._uid > 100 ? map.lastDayMap : map.normalMap).transform, group);
            var p = tg.gameObject.AddComponent<PlaceTgl>();
            p.placeId = r._uid;
            var clear = Ui.Tmp("Cleared", tg.transform);
            clear.text = "Cleared";
            p.tmpClear = clear.gameObject;
            p.tmpClear.SetActive(false);
            return p;
        }).ToList();
        map.placeName = Ui.Tmp("PlaceName", t);
        map.description = Ui.Tmp("PlaceDescription", t);
        map.remainDay = Ui.Tmp("RemainDay", t);
        map.placeEffects = Ui.Tmp("PlaceEffects", t);
        map.rerollBtn = Ui.Btn("TapRerollBtn", t, map.TapRerollBtn).gameObject;
        map.cMBtn = Ui.Btn("TapCMBtn", t, map.TapCMBtn).gameObject;
        map.cMBtn.SetActive(false);
        var go = Ui.Btn("TapGoBtn", t, map.TapGoBtn);
        go.gameObject.AddComponent<BtnAnim>();
        Ui.Label(go.transform, "GO");
    }

    /// <summary>
    /// Sprites loads name1 to nameN, so ("Rarity", 4) gives Rarity1 to Rarity4.
    /// </summary>
    internal static List<Sprite> Sprites(string name, int n) => Enumerable.Range(1, n).Select(i => Ui.Spr(name + i)).ToList();

    /// <summary>
    /// Equippable adds an item display to the given object: a rarity background, an item image and
    /// an "Equipped" mark that starts hidden.
    /// </summary>
    static EquippableTgl Equippable(GameObject go)
    {
        var e = go.AddComponent<EquippableTgl>();
        e.bg = go.AddComponent<Image>();
        e.img = Ui.Img("Img", go.transform);
        e.bgList = Sprites("Rarity", 4);
        var mark = Ui.Tmp("Equipped", go.transform);
        mark.text = "Equipped";
        e.equippedMark = mark.gameObject;
        e.equippedMark.SetActive(false);
        return e;
    }

    static void StatusPanel(Transform t)
    {
        var st = t.gameObject.AddComponent<StatusCtr>();
        st.statusTxt = Ui.Tmp("StatusText", t);
        st.tg = Ui.Add<ToggleGroup>("Slots", t);
        var slots = st.tg.transform;
        // Six slots, numbered 1 to 6; the last two both take accessories.
        var kinds = new[] { Equipment.Kind.Weapon, Equipment.Kind.Helmet, Equipment.Kind.Armor, Equipment.Kind.Shield, Equipment.Kind.Accessory, Equipment.Kind.Accessory };
        st.equipKindTgls = kinds.Select((k, i) =>
        {
            var tg = Ui.Tgl("Slot" + (i + 1), slots, st.tg);
            var kt = tg.gameObject.AddComponent<EquipKindTgl>();
            kt.kind = k;
            kt.slot = i + 1;
            var kn = Ui.Tmp("KindName", tg.transform);
            kn.text = k.ToString();
            kt.kindName = kn.gameObject;
            kt.equippableTgl = Equippable(tg.gameObject);
            return kt;
        }).ToList();
        st.actOrbTglParent = Ui.Go("OrbSlots", slots);
        // The all-orbs toggle joins the same slot group, so choosing it turns off the equipment
        // slots.
        var all = Ui.Tgl("TapAllActOrbTgl", slots, st.tg, st.TapAllActOrbTgl);

        var orb = Ui.Tgl("ActOrbKindTgl", Ui.PrefabRoot().transform);
        var ok = orb.gameObject.AddComponent<ActOrbKindTgl>();
        ok.frame = orb.gameObject.AddComponent<Image>();
        // One frame sprite per value of `Act.Color`, in enum order, named Frame plus the value's
        // name.
        ok.sprites = Enum.GetValues(typeof(Act.Color)).Cast<Act.Color>().Select(c => Ui.Spr("Frame" + c)).ToList();
        ok.text = Ui.Tmp("Color", orb.transform);
        ok.img = Ui.Img("Img", orb.transform);
        st.actOrbTglPrefab = orb.gameObject;

        var item = Ui.Tgl("EquippableTgl", Ui.PrefabRoot().transform);
        var e = Equippable(item.gameObject);
        var fav = Ui.Tmp("Fav", item.transform);
        fav.text = "Favourite";
        e.fav = fav.gameObject;
        // The "Favourite" mark starts hidden on the item template.
        e.fav.SetActive(false);
        st.equippableTglPrefab = item.gameObject;
        st.equippableTglParent = Ui.Add<ToggleGroup>("Equippables", t).gameObject;

        var sort = Ui.Add<ToggleGroup>("Sort", t);
        st.sortTglNew = Ui.Tgl("SortNew", sort.transform, sort);
        st.sortTglRare = Ui.Tgl("SortRare", sort.transform, sort);
        st.sortTglPower = Ui.Tgl("SortPower", sort.transform, sort);
        // The equip button gets no click handler here.
        st.equipOrDestroyBtn = Ui.Btn("Equip", t);
        Ui.Label(st.equipOrDestroyBtn.transform, "EQUIP");
        Ui.Btn("TapAutoEquip", t, st.TapAutoEquip);
        st.actOrbNum = Ui.Tmp("ActOrbNum", t);
        st.actOrbNum.gameObject.SetActive(false);

        st.descriptionPanel = Ui.Go("Description", t);
        var d = st.descriptionPanel.transform;
        st.descriptionTitle = Ui.Tmp("DescTitle", d);
        st.description = Ui.Tmp("DescText", d);
        st.descriptionImg = Ui.Img("DescImg", d);
        // The favourite toggle has no group and calls `OVCFavoriteTgl`; its star swaps between the
        // FavOn and FavOff sprites.
        var ft = Ui.Tgl("OVCFavoriteTgl", d, null, st.OVCFavoriteTgl);
        st.favoriteTgl = ft.gameObject.AddComponent<FavoriteTgl>();
        st.favoriteTgl.target = Ui.Img("Star", ft.transform);
        st.favoriteTgl.active = Ui.Spr("FavOn");
        st.favoriteTgl.noActive = Ui.Spr("FavOff");
    }

    static void TechPanel(Transform t)
    {
        var tc = t.gameObject.AddComponent<TechCtr>();
        // One tech image per `TechDB` row, each carrying its uid.
        tc.techTgls = UnityEngine.Object.FindObjectOfType<TechDB>().Rows.Select(r =>
        {
            var img = Ui.Img("Tech" + r._uid, t);
            var tt = img.gameObject.AddComponent<TechTgl>();
            tt.id = r._uid;
            tt.image = img;
            return tt;
        }).ToList();
    }

    static void SettingPanel(Transform t)
    {
        var s = t.gameObject.AddComponent<SettingMgr>();
        var lang = Ui.Add<ToggleGroup>("Lang", t);
        // Japanese and English share one group, so one language is on at a time.
        s.jpTgl = Ui.Tgl("OnvalueChangeJP", lang.transform, lang, s.OnvalueChangeJP);
        s.enTgl = Ui.Tgl("OnvalueChangeEN", lang.transform, lang, s.OnvalueChangeEN);
        // a volume is applied and kept when the slider is let go
        s.bgm = Ui.Sld("PointerUpBGMSlider", t, 0, 1, null, s.PointerUpBGMSlider);
        s.se = Ui.Sld("PointerUpSESlider", t, 0, 1, null, s.PointerUpSESlider);
        s.pointTxt = Ui.Tmp("Point", t);
        s.userId = Ui.Tmp("UserId", t);
        s.versionTxt = Ui.Tmp("Version", t);
        s.pointBtnParent = Ui.Go("PurchaseList", t);
        var pb = Ui.Btn("PurchaseBtn", Ui.PrefabRoot().transform).gameObject.AddComponent<PurchaseBtn>();
        // The purchase template's click is wired to `PurchaseBtn.Tap` here.
        pb.GetComponent<Button>().onClick.AddListener(pb.Tap);
        pb.content = Ui.Tmp("Content", pb.transform);
        // The price uses a legacy UI `Text`, unlike the TextMeshPro labels elsewhere.
        pb.price = Ui.Add<Text>("Price", pb.transform);
        s.pointBtnPrefab = pb.gameObject;
        Ui.Btn("Retire", t, s.Retire);
        Ui.Btn("Help", t, s.Help);
        Ui.Btn("Quit", t, s.Quit);
        Ui.Btn("TapSecretBtn", t, s.TapSecretBtn);
        s.secretPanel = Ui.Go("SecretPanel", t);
        Ui.Btn("TapExportBtn", s.secretPanel.transform, s.TapExportBtn);
        Ui.Btn("TapImportBtn", s.secretPanel.transform, s.TapImportBtn);
        // Export and import sit on the secret panel, which starts hidden.
        s.secretPanel.SetActive(false);
        s.tapBlockPanel = Ui.Img("TapBlock", t).gameObject;
        // The tap-block image starts hidden.
        s.tapBlockPanel.SetActive(false);
    }

    // ---- Score: the end of a run ----
    static void Score()
    {
        MainCamera();
        var canvas = Ui.Go("Canvas").transform;
        var sc = Ui.Add<ScoreMgr>("ScoreMgr", canvas);
        var t = sc.transform;
        sc.lvTxt = Ui.Tmp("Lv", t);
        sc.jobTxt = Ui.Tmp("Job", t);
        // Eight status texts in a fixed order, from HP to CRITDMG.
        sc.statusList = new[] { "HP", "SP", "ATK", "DEF", "EVADE", "GUARD", "CRIT", "CRITDMG" }.Select(n => Ui.Tmp(n, t)).ToList();
        sc.playerImg = Ui.Img("PlayerImg", t);
        sc.talentPrefab = TalentPrefab();
        sc.talentParent = Ui.Go("Talents", t);
        sc.pointTxt = Ui.Tmp("Point", t);
        sc.lastWord = Ui.Tmp("LastWord", t);
        // OK gets the button animation; the tweet button is plain.
        Ui.Btn("TapOK", t, sc.TapOK).gameObject.AddComponent<BtnAnim>();
        Ui.Btn("TapTweet", t, sc.TapTweet);
    }
}
