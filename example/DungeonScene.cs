// The Dungeon scene: the floor, the battle and the clear, wired as DungeonMgr, BattleMgr, BattleView and MapGenerator ask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class DungeonScene
{
    /// <summary>
    /// Build runs in a fixed order: each object is made before the manager fields that point to it
    /// are set. Templates that are copied or shown later hang under the object `Ui.PrefabRoot`
    /// returns, apart from the live scene objects. Nothing here loads or starts a floor; it only
    /// gives `DungeonMgr`, `BattleMgr`, `BattleView` and `MapGenerator` their references.
    /// </summary>
    public static void Build()
    {
        var prefabs = Ui.PrefabRoot().transform;

        // the follow camera sees the floor and carries the raycaster that lets cells be tapped
        var cam = Scenes.MainCamera();
        // The camera starts 5 units up and 7 back from the origin, looking onto the floor.
        cam.transform.position = new Vector3(0, 5, -7);
        var follow = cam.AddComponent<FollowCamera>();
        // The raycaster is kept in a local because `BattleMgr` is handed this same instance
        // further down.
        var raycaster = cam.AddComponent<PhysicsRaycaster>();
        var camCtr = cam.AddComponent<CameraCtr>();
        // The camera controller works in its dungeon mode and is linked to the `FollowCamera`
        // added just above.
        camCtr.dungeonLookMode = true;
        camCtr.followCamera = follow;
        // A separate UI camera, handed to `DungeonMgr` below.
        var uiCam = Ui.Add<Camera>("UICamera");

        // the managers on one object: DungeonMgr finds BattleMgr beside it
        var mgrGo = Ui.Go("DungeonMgr");
        var dm = mgrGo.AddComponent<DungeonMgr>();
        var bm = mgrGo.AddComponent<BattleMgr>();
        // `BattleView` sits on the manager object too, and `BattleMgr` reaches it through
        // `bm.view`, set in the battle section.
        var view = mgrGo.AddComponent<BattleView>();
        var mg = mgrGo.AddComponent<MapGenerator>();
        var nodes = mgrGo.AddComponent<ANodeMgr>();
        var fixedMaps = mgrGo.AddComponent<FixedMapMgr>();

        // fixed maps: Data/FixedMap/N.csv is map id N
        var dir = Path.Combine(AppContext.BaseDirectory, "Data", "FixedMap");
        // The files are sorted by the integer in their names, so 10.csv comes after 9.csv and not
        // after 1.csv as string order would put it. A name that is not an integer makes
        // `int.Parse` throw and stops the build. Each file's text is wrapped in a `TextAsset` in
        // that order.
        fixedMaps.csvs = Directory.GetFiles(dir, "*.csv").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f)))
            .Select(f => new TextAsset(File.ReadAllText(f))).ToList();

        // the floor: backdrops by place bg id, then cells, then what stands on them (so a tap finds a cell before an enemy at its height)
        var bgs = Ui.Go("Backgrounds").transform;
        // The count is the highest `_bg` in the place table plus one, so every id from 0 up gets a
        // slot. For example, a largest `_bg` of 4 gives Bg0 to Bg4.
        int bgCount = DB.Instance.GetComponent<PlaceDB>().Rows.Max(r => r._bg) + 1;
        mg.bgType = Enumerable.Range(0, bgCount).Select(i =>
        {
            var bg = Ui.Go("Bg" + i, bgs);
            // Every backdrop starts inactive.
            bg.SetActive(false);
            return bg;
        }).ToList();
        mg.cellParent = Ui.Go("Cells");
        mg.objectParent = Ui.Go("Objects");
        mg.fixedMapMgr = fixedMaps;
        mg.aNodeMgr = nodes;
        mg.followCamera = follow;
        // Pure red.
        mg.goalColor = new Color(1, 0, 0);

        // cells: two variants for texture ids 1 and 2, one for 3 to 10
        mg.cellPrefabs = Enumerable.Range(0, 12).Select(i =>
        {
            var cell = Ui.Go("Cell" + i, prefabs);
            cell.AddComponent<ANode>();
            cell.AddComponent<CellAnim>();
            // The path mark starts hidden on every cell.
            Ui.Go("PathMark", cell.transform).SetActive(false);
            return cell;
        }).ToList();
        mg.treasurePrefab = Chest("Chest", prefabs);
        mg.treasureRarePrefab = Chest("RareChest", prefabs);
        var goal = Ui.Go("Goal", prefabs);
        goal.AddComponent<Goal>();
        // The collider gives the goal a body, so the `PhysicsRaycaster` on the camera can hit it.
        goal.AddComponent<BoxCollider>();
        goal.AddComponent<ParticleSystem>();
        mg.goalPrefab = goal;
        mg.playerLight = Ui.Add<Light>("PlayerLight", prefabs).gameObject;
        mg.eliteAura = Particle("EliteAura", prefabs);
        // one enemy for each image id the enemy table uses (image 1 is the first)
        int images = DB.Instance.GetComponent<EnemyDB>().Rows.Max(r => r._image);
        // The range starts at 1, so list index 0 holds image 1. For example, a largest `_image` of
        // 7 gives Enemy1 to Enemy7 at indices 0 to 6, and the index is the image id minus one.
        mg.enemyPrefabs = Enumerable.Range(1, images).Select(i =>
        {
            var e = Ui.Go("Enemy" + i, prefabs);
            e.AddComponent<EnemyUnit>();
            e.AddComponent<BoxCollider>();
            // The `Animator` is on a child named Model, not on the enemy root.
            Ui.Add<Animator>("Model", e.transform);
            return e;
        }).ToList();

        dm.mapGenerator = mg;
        dm.uiCam = uiCam;
        dm.exitParticlePrefab = Particle("ExitParticle", prefabs);
        dm.lightOrbPrefab = Particle("LightOrb", prefabs);
        // Three orb colours: white, red and cyan, in that order.
        dm.orbColors = new List<Color> { Color.white, new Color(1, 0, 0), new Color(0, 1, 1) };

        // ---- the canvas ----
        var canvas = Ui.Go("Canvas").transform;
        var hud = Ui.Go("Hud", canvas).transform;
        // The place effect text belongs to `DungeonMgr`; the other HUD fields belong to
        // `BattleView`.
        dm.placeEffectTxt = Ui.Tmp("PlaceEffect", hud);
        view.depth = Ui.Tmp("Depth", hud);
        view.playerLv = Ui.Tmp("Lv", hud);
        view.playerExpBar = Ui.Img("ExpBar", hud);
        view.playerHP = Ui.Tmp("HP", hud);
        view.playerHpBar = Ui.Img("HPBar", hud);
        view.playerSP = Ui.Tmp("SP", hud);
        view.playerSpBar = Ui.Img("SPBar", hud);
        view.expTxt = Ui.Tmp("GotExp", hud);
        view.treasureNum = Ui.Tmp("Chests", hud);
        view.rareTreasureNum = Ui.Tmp("RareChests", hud);
        view.actOrbNum = Ui.Tmp("SkillOrbs", hud);
        // The chest and orb counters start at "0".
        foreach (var t in new[] { view.treasureNum, view.rareTreasureNum, view.actOrbNum }) t.text = "0";

        // the handlers the scene's UI calls, each named after its handler
        Ui.Label(Ui.Btn("TapChangeCamera", hud, dm.TapChangeCamera).transform, "CAMERA");
        // The speed slider runs from 1 to 3, calls `OnChangeGameSpeedSlider` as it moves, and is
        // kept on `DungeonMgr`.
        dm.speedSlider = Ui.Sld("OnChangeGameSpeedSlider", hud, 1, 3, dm.OnChangeGameSpeedSlider);
        Ui.Label(dm.speedSlider.transform, "SPEED");
        // The pause toggle has no toggle group and reports its state to `OVCPause`.
        Ui.Label(Ui.Tgl("OVCPause", hud, null, dm.OVCPause).transform, "PAUSE");
        Ui.Label(Ui.Btn("TapRetire", hud, dm.TapRetire).transform, "RETREAT");
        // The quit button has no label.
        Ui.Btn("TapQuit", hud, dm.TapQuit);

        // the battle: enemy bar, act icons (manual first), buffs
        var battle = Ui.Go("BattlePanel", canvas);
        // The battle panel carries a `CanvasGroup` so it can be shown and faded as one unit.
        battle.AddComponent<CanvasGroup>();
        var bt = battle.transform;
        view.enemyName = Ui.Tmp("EnemyName", bt);
        view.enemyHP = Ui.Tmp("EnemyHP", bt);
        view.enemyHpBar = Ui.Img("EnemyHPBar", bt);
        bm.view = view;
        bm.battlePanel = battle;
        // Act icons made from the templates are split between manual and auto parents; the enemy's
        // icons and the buffs get parents of their own.
        bm.playerActIconManualParent = Ui.Go("ManualActs", bt);
        bm.playerActIconAutoParent = Ui.Go("AutoActs", bt);
        bm.enemyActIconParent = Ui.Go("EnemyActs", bt);
        bm.buffParent = Ui.Go("Buffs", bt);
        bm.playerActIconPrefab = ActIcon("ActIcon", prefabs);
        bm.enemyActIconPrefab = ActIcon("EnemyActIcon", prefabs);
        var buff = Ui.Go("BuffIcon", prefabs);
        // The `BuffIcon` component is pointed at the `Image` on its own object.
        buff.AddComponent<BuffIcon>().img = buff.AddComponent<Image>();
        bm.buffIconPrefab = buff;
        bm.physicsRaycaster = raycaster;
        // The battle panel stays hidden until a battle shows it.
        battle.SetActive(false);

        // damage popups and the effects on units
        view.popupDamageParent = Ui.Go("Popups", canvas);
        // The popup parent gets a `RectTransform` so popups placed under it use canvas layout.
        view.popupDamageParent.AddComponent<RectTransform>();
        var popup = Ui.Go("PopupDamage", prefabs);
        popup.AddComponent<RectTransform>();
        popup.AddComponent<CanvasGroup>();
        var pd = popup.AddComponent<PopupDamage>();
        pd.damage = Ui.Tmp("Damage", popup.transform);
        pd.skill = Ui.Tmp("Skill", popup.transform);
        view.popupDamagePrefab = popup;
        view.hitEffectPrefab = Particle("HitEffect", prefabs);
        view.buffEffectPrefab = Particle("BuffAura", prefabs);
        view.healEffectPrefab = Particle("HealEffect", prefabs);
        view.diePrefab = Particle("DieEffect", prefabs);
        view.lvupPrefab = Particle("LevelUp", prefabs);
        // The level-up effect carries a world-space "LEVEL UP" text as its child.
        Ui.Add<TextMeshPro>("LevelUpText", view.lvupPrefab.transform).text = "LEVEL UP";

        // the place name that fades at the start
        dm.placeName = Ui.Go("PlaceName", canvas);
        // The `CanvasGroup` lets the name and its text fade together.
        dm.placeName.AddComponent<CanvasGroup>();
        Ui.Tmp("PlaceNameText", dm.placeName.transform);

        // Hidden, with a "PAUSE" label; see `Panel`.
        dm.pausePanel = Panel("PausePanel", canvas, "PAUSE");

        // the clear: a reward for each chest and orb, its title and text when picked
        dm.resultPanel = Panel("ResultPanel", canvas, "CLEAR");
        var rt = dm.resultPanel.transform;
        // The reward toggles share one `ToggleGroup`, so at most one reward is picked at a time.
        dm.treasureTglParent = Ui.Add<ToggleGroup>("Rewards", rt).gameObject;
        dm.treasureTitle = Ui.Tmp("RewardTitle", rt);
        dm.treasureDescription = Ui.Tmp("RewardText", rt);
        Ui.Label(Ui.Btn("MoveHome", rt, dm.MoveHome).transform, "HOME");
        dm.treasureTglPrefab = RewardPrefab(prefabs);

        dm.deadPanel = Panel("DeadPanel", canvas, "DEAD");
        // The dead panel's HOME button calls the same `MoveHome` as the result panel's.
        Ui.Label(Ui.Btn("MoveHome", dm.deadPanel.transform, dm.MoveHome).transform, "HOME");

        // The debug panel is given the parent that holds the floor's objects.
        dm.debugPanel = Ui.DebugPanel(canvas, mg.objectParent);
    }

    /// <summary>
    /// Particle makes a named object carrying a `ParticleSystem` under the parent and returns its
    /// `GameObject`.
    /// </summary>
    static GameObject Particle(string name, Transform parent) => Ui.Add<ParticleSystem>(name, parent).gameObject;

    /// <summary>
    /// Panel makes a hidden panel with a label. The label's object is named after the panel with
    /// "Panel" removed, so PausePanel, ResultPanel and DeadPanel get labels named Pause, Result and
    /// Dead.
    /// </summary>
    static GameObject Panel(string name, Transform parent, string label)
    {
        var p = Ui.Go(name, parent);
        Ui.Label(p.transform, label).name = name.Replace("Panel", "");
        p.SetActive(false);
        return p;
    }

    /// <summary>
    /// Chest makes a chest template: `TreasureObject` logic, a `BoxCollider` so a tap or ray can
    /// hit it, and an `Animation` component.
    /// </summary>
    static GameObject Chest(string name, Transform parent)
    {
        var c = Ui.Go(name, parent);
        c.AddComponent<TreasureObject>();
        c.AddComponent<BoxCollider>();
        c.AddComponent<Animation>();
        return c;
    }

    // an act: its image fills with the cooldown, a tap uses it, a manual one shows its SP
    static GameObject ActIcon(string name, Transform parent)
    {
        var b = Ui.Btn(name, parent);
        b.gameObject.AddComponent<BtnActAnim>();
        var icon = b.gameObject.AddComponent<ActIcon>();
        icon.btn = b;
        icon.img = b.GetComponent<Image>();
        icon.sp = Ui.Tmp("ActSP", b.transform);
        // The SP cost text starts hidden on every act icon.
        icon.sp.gameObject.SetActive(false);
        return b.gameObject;
    }

    // a chest on the result panel that opens into the item it holds
    static GameObject RewardPrefab(Transform parent)
    {
        // The same toggle holds an `EquippableTgl` for the item and a `TreasureTgl` for the chest
        // around it. The item image and the opened chest start hidden and the closed chest shows.
        var tg = Ui.Tgl("Reward", parent);
        var e = tg.gameObject.AddComponent<EquippableTgl>();
        e.bg = tg.gameObject.AddComponent<Image>();
        // Four rarity backgrounds, Rarity1 to Rarity4.
        e.bgList = Scenes.Sprites("Rarity", 4);
        e.img = Ui.Img("Item", tg.transform);
        e.img.gameObject.SetActive(false);
        var r = tg.gameObject.AddComponent<TreasureTgl>();
        r.equippableTgl = e;
        r.closeImg = Ui.Img("Closed", tg.transform, Ui.Spr("ChestClosed"));
        r.openImg = Ui.Img("Opened", tg.transform, Ui.Spr("ChestOpened"));
        r.openImg.gameObject.SetActive(false);
        // The rare chest and orb looks are kept as sprites only, to be swapped onto the same two
        // images.
        r.closeImgRare = Ui.Spr("RareChestClosed");
        r.openImgRare = Ui.Spr("RareChestOpened");
        r.closeImgAct = Ui.Spr("OrbClosed");
        r.openImgAct = Ui.Spr("OrbOpened");
        r.rareParticle = Particle("RareParticle", tg.transform);
        // Both reward particles start off.
        r.rareParticle.SetActive(false);
        r.uniqueParticle = Particle("UniqueParticle", tg.transform);
        r.uniqueParticle.SetActive(false);
        return tg.gameObject;
    }
}
