/*
 * Runs one dungeon run in this scene. Start resumes a saved run or generates a new map for the
 * selected place, places its objects, saves, and subscribes to the player and the dungeon's
 * counters before playing the entrance animation. Player events then drive the run: opening a
 * chest bumps a counter, flies an orb to the HUD and saves, and reaching the goal raises the
 * depth. A deeper floor is generated and saved, while the last floor clears, rolls the rewards
 * onto the result panel and ends the run. Time.timeScale is shared state, set from the saved game
 * speed, the pause toggle and the clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class DungeonMgr : SingletonMonoBehaviour<DungeonMgr>
{
    /// <summary>
    /// PlayerUnit reads the player through this generator on every access instead of caching it.
    /// </summary>
    public MapGenerator mapGenerator;
    public GameObject resultPanel;
    public GameObject placeName;
    public TextMeshProUGUI treasureTitle;
    public TextMeshProUGUI treasureDescription;
    public TextMeshProUGUI placeEffectTxt;
    public GameObject deadPanel;

    [HideInInspector]
    public BattleMgr battleMgr;
    public GameObject treasureTglPrefab;
    public GameObject treasureTglParent;
    public GameObject exitParticlePrefab;
    /// <summary>
    /// Persisted run state: SaveDungeon writes it after generation, after each opened chest and
    /// after each new floor.
    /// </summary>
    public DungeonData dungeon;
    public Slider speedSlider;
    public GameObject debugPanel;
    public Camera uiCam;
    public GameObject lightOrbPrefab;
    /// <summary>
    /// Indexed by moveToTargetId - 1 in MoveLightBall: id 1 picks entry 0 (normal), 2 picks entry 1
    /// (rare), and any other id picks entry 2.
    /// </summary>
    public List<Color> orbColors;
    public GameObject pausePanel;
    /// <summary>
    /// Starts at Default (1); TapChangeCamera cycles it.
    /// </summary>
    private CameraMode cameraMode = CameraMode.Default;

    public PlayerUnit PlayerUnit
    {
        get { return mapGenerator.GetPlayer; }
    }

    void Start()
    {
        if (GameMgr.Instance.debugMode)
        {
            debugPanel.SetActive(true);
        }

        AdMgr.Instance.HideBanner();

        // ステータス初期化
        Time.timeScale = GameMgr.Instance.gameSpeed;
        speedSlider.value = GameMgr.Instance.gameSpeed;

        if (GameMgr.Instance.HasPlaceEffect)
        {
            placeEffectTxt.text = GameMgr.Instance.ToStringPlaceEffect();
        }

        battleMgr = GetComponent<BattleMgr>();
        // Taps stay disabled until PlayerAppear activates the player.
        battleMgr.physicsRaycaster.enabled = false;

        // Dungoen
        try
        {
            // A saved run resumes on its stored map; only a new run generates one.
            if (ES2.Exists(SaveMgr.DUNGEON))
            {
                dungeon = ES2.Load<DungeonData>(SaveMgr.DUNGEON);
            }
            else
            {
                dungeon = new DungeonData(GameMgr.Instance.selectedPlace);
                dungeon.map = mapGenerator.GenMap(dungeon);
            }
        }
        catch
        {
            // Any failure loading or generating ends the run and fades home; nothing else is set up.
            EndDungeon();
            return;
        }

        // write file
        mapGenerator.AddObjectsByMap(dungeon);
        SaveMgr.Instance.SaveDungeon();
        PlayerSubscribe();
        DungeonSubscribe();

        SoundMgr.Instance.PlayBGM(dungeon.place.bgmId);
        placeName.GetComponentInChildren<TextMeshProUGUI>().text = dungeon.place.title;
        placeName.SetActive(true);

        // The title shows at once, holds for 2s, fades over 3s and is hidden at about 5s.
        var sequence = DOTween.Sequence();
        sequence
            .AppendCallback(() => PlayerAppear())
            .AppendInterval(2f)
            .Append(placeName.GetComponent<CanvasGroup>().DOFade(0f, 3f))
            .AppendCallback(() => placeName.SetActive(false));
    }


    /// <summary>
    /// Spawns the warp particle where the player stands, activates the player and re-enables taps
    /// after 0.5s, and destroys the particle after another 0.5s.
    /// </summary>
    private void PlayerAppear()
    {
        var obj = Instantiate(exitParticlePrefab);
        obj.transform.position = PlayerUnit.transform.position;
        var sequence = DOTween.Sequence();
        SoundMgr.Instance.PlayWarpSE();
        sequence
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                PlayerUnit.gameObject.SetActive(true);
                battleMgr.physicsRaycaster.enabled = true;
            })
            .AppendInterval(0.5f)
            .OnComplete(() => { Destroy(obj); });
    }

    /// <summary>
    /// ReactiveProperty subscriptions also fire with the current value when made. Counter changes
    /// reach the HUD after 1.2s, which matches an orb's flight in MoveLightBall (0.2s wait + 1s
    /// jump), so the number changes as the orb lands.
    /// </summary>
    void DungeonSubscribe()
    {
        dungeon.depth.Subscribe(x =>
        {
            dungeon.SetDepth(x);
            battleMgr.view.SetDepth(x);
        });
        dungeon.normalTreasureNum.Subscribe(x =>
        {
            StartCoroutine(Enhancer.DelayMethod(this, 1.2f,
                () => { battleMgr.view.ShowTreasureNum(x, 1); }));
        });
        dungeon.rareTreasureNum.Subscribe(x =>
        {
            StartCoroutine(Enhancer.DelayMethod(this, 1.2f,
                () => { battleMgr.view.ShowTreasureNum(x, 2); }));
        });
        dungeon.actOrbNum.Subscribe(x =>
        {
            StartCoroutine(Enhancer.DelayMethod(this, 1.2f,
                () => { battleMgr.view.ShowTreasureNum(x, 3); }));
        });
    }

    void PlayerSubscribe()
    {
        // The Where filter uses Unity's implicit bool on the component, which drops null or
        // destroyed chests.
        PlayerUnit.OnInteractTreasure
            .Where(x => x)
            .Subscribe(x => { InteractTreasure(x); });

        PlayerUnit.OnInteractGoal
            .Where(x => x)
            .Subscribe(_ => { NextFloor(); });

        // NextFloor calls this again for each new floor, so battleMgr is re-initialized with the
        // player each time.
        battleMgr.Init(PlayerUnit);
    }

    void InteractTreasure(TreasureObject t)
    {
        // The collider is disabled first, so the chest cannot be opened again during its 2-second
        // removal delay.
        t.GetComponent<BoxCollider>().enabled = false;
        t.OpenAnim();
        LookToPlayerAndMoveBack(t.gameObject, PlayerUnit.transform.position);
        SoundMgr.Instance.PlayTreasureOpenSE();
        if (t.treasurePosition.isRare)
        {
            dungeon.rareTreasureNum.Value++;
            MoveLightBall(t.gameObject.transform, moveToTargetId: 2);
        }
        else
        {
            dungeon.normalTreasureNum.Value++;
            MoveLightBall(t.gameObject.transform, moveToTargetId: 1);
        }

        // The position is removed from the map before saving, so a reloaded run does not respawn
        // an opened chest.
        dungeon.map.treasurePositions.Remove(t.treasurePosition);
        // AddTo ties the timer to the chest's lifetime, so the subscription is disposed along with
        // the object.
        Observable.Timer(TimeSpan.FromSeconds(2))
            .Subscribe(_ => { Destroy(t.gameObject); })
            .AddTo(t.gameObject);
        SaveMgr.Instance.SaveDungeon();
    }

    public void LookToPlayerAndMoveBack(GameObject obj, Vector3 playerPos)
    {
        // Turns the chest to face opposite the player's facing, toward the player, before MoveBack
        // pushes it.
        obj.transform.rotation = Quaternion.Euler(0, 180, 0) * PlayerUnit.transform.rotation;
        StartCoroutine(MoveBack(obj));
    }

    /// <summary>
    /// Four steps of 0.2 along local -z move the object 0.8 units back over four short waits, which
    /// scale with Time.timeScale.
    /// </summary>
    IEnumerator MoveBack(GameObject o)
    {
        for (var i = 0; i < 4; i++)
        {
            o.transform.Translate(new Vector3(0, 0, -0.2f));
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void NextFloor()
    {
        // Taps are disabled until PlayerAppear runs on the next floor.
        battleMgr.physicsRaycaster.enabled = false;
        var obj = Instantiate(exitParticlePrefab);
        obj.transform.position = PlayerUnit.transform.position;
        var sequence = DOTween.Sequence();
        sequence
            .AppendInterval(0.5f)
            .AppendCallback(() => mapGenerator.RemovePlayer())
            .OnComplete(() => { Destroy(obj); });
        // The increment fires the depth subscription, which updates the dungeon and the view
        // before the last-floor check reads the new value.
        dungeon.depth.Value++;
        if (dungeon.place.IsLastFloor(dungeon.depth.Value))
        {
            PlayerUnit.GetComponent<Movable>().Stop();
            Clear();
        }
        else
        {
            SoundMgr.Instance.PlayWarpSE();
            PlayerUnit.GetComponent<Movable>().Stop();
            // These steps extend the same sequence, so they run after the player is removed at
            // 0.5s. At 1s the map is regenerated, filled, healed and saved, and the player appears
            // 0.2s later.
            sequence
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    dungeon.map = mapGenerator.GenMap(dungeon);
                    mapGenerator.AddObjectsByMap(dungeon);
                    PlayerUnit.HealAll();
                    SaveMgr.Instance.SaveDungeon();
                    // Subscribes to the player again and re-initializes battleMgr for the new
                    // floor.
                    PlayerSubscribe();
                    var appearSequence = DOTween.Sequence();
                    appearSequence
                        .AppendInterval(0.2f)
                        .AppendCallback(() => PlayerAppear());
                });
        }
    }


    public void Clear()
    {
        // Resets to normal speed so the reward animations run at 1x regardless of the slider.
        Time.timeScale = 1;
        // Each save runs only when its clear call returns true.
        if (GameMgr.Instance.ClearPlace(dungeon.place.id))
        {
            SaveMgr.Instance.SaveClear();
        }

        if (GameMgr.Instance.ClearTmpPlace(dungeon.place.id))
        {
            SaveMgr.Instance.SaveClearTmp();
        }

        resultPanel.SetActive(true);
        OpenTreasures();
        // Passing false keeps the result panel on screen instead of fading away.
        EndDungeon(false);
    }

    /// <summary>
    /// Builds toggles in order: normal rewards, then rare, then act orbs. Equipment and orbs are
    /// saved before the animation, and the first toggle is switched on.
    /// </summary>
    private void OpenTreasures()
    {
        var normalTreasures = OpenTreasure(dungeon.normalTreasureNum.Value);
        var rareTreasures = OpenTreasure(dungeon.rareTreasureNum.Value, isRare: true);
        var actOrbTreausures = OpenActOrb(dungeon.actOrbNum.Value);
        var tgls = normalTreasures.Concat(rareTreasures).Concat(actOrbTreausures);
        SaveMgr.Instance.SaveEquip();
        SaveMgr.Instance.SaveActOrb();
        StartCoroutine(TreasureOpenAnim(tgls));
        var tgl = treasureTglParent.transform.GetComponentInChildren<Toggle>();
        if (tgl != null) tgl.isOn = true;
    }

    /// <summary>
    /// The first toggle starts after 0.2s, and each later one starts 0.7s after the previous one;
    /// with three items the last starts at 1.6s.
    /// </summary>
    private IEnumerator TreasureOpenAnim(IEnumerable<TreasureTgl> tgls)
    {
        yield return new WaitForSeconds(0.2f);
        foreach (var tgl in tgls)
        {
            tgl.StartAnim(0.5f);
            yield return new WaitForSeconds(0.7f);
        }
    }

    private List<TreasureTgl> OpenTreasure(int num, bool isRare = false)
    {
        var tgls = new List<TreasureTgl>();
        for (var i = 0; i < num; i++)
        {
            var tglObj = Instantiate(treasureTglPrefab);
            // The integer Random.Range excludes its upper bound, so the + 1 makes itemLvHigh
            // inclusive: a range of 3 to 5 yields 3, 4 or 5.
            var lv = UnityEngine.Random.Range(dungeon.place.itemLvLow, dungeon.place.itemLvHigh + 1);
            var e = Equipment.Generate(lv, ProbCalc.EquippableRarityByTreasure(isRare));
            // The reward goes into the inventory as soon as it is rolled, before the player views
            // it.
            GameMgr.Instance.im.Add(e);
            tglObj.transform.SetParent(treasureTglParent.transform, false);
            tglObj.GetComponent<Toggle>().group = treasureTglParent.GetComponent<ToggleGroup>();
            var tgl = tglObj.GetComponent<TreasureTgl>();
            tgl.Init(isRare, e, false);
            tgl.Onselected.Subscribe(z => { TapTreasure(z); });
            tgls.Add(tgl);
        }

        return tgls;
    }

    private List<TreasureTgl> OpenActOrb(int num)
    {
        var tgls = new List<TreasureTgl>();
        for (var i = 0; i < num; i++)
        {
            var tglObj = Instantiate(treasureTglPrefab);
            // Orb level comes from the place's first enemy level, and First throws if enemyLvs is
            // empty.
            var actOrb = ActOrb.Gen(dungeon.place.enemyLvs.First(), false);
            GameMgr.Instance.im.Add(actOrb);
            tglObj.transform.SetParent(treasureTglParent.transform, false);
            tglObj.GetComponent<Toggle>().group = treasureTglParent.GetComponent<ToggleGroup>();
            var tgl = tglObj.GetComponent<TreasureTgl>();
            // Act orbs are always shown with the rare flag.
            tgl.Init(true, actOrb, true);
            tgl.Onselected.Subscribe(z => { TapTreasure(z); });
            tgls.Add(tgl);
        }

        return tgls;
    }

    private void TapTreasure(EquippableTgl tgl)
    {
        treasureTitle.text = tgl.equippable.ToString("t");
        treasureDescription.text = tgl.equippable.ToString("d");
    }

    public void TapCell(GameObject target)
    {
        // A null path means there is no route, so the player keeps its current waypoints.
        var path = mapGenerator.aNodeMgr.GetPath(mapGenerator.GetPlayer.gameObject, target);
        if (path == null)
        {
            print("NOT FOUND");
        }
        else
        {
            mapGenerator.GetPlayer.GetComponent<Movable>().SetWaypoints(path);
        }
    }

    public void MoveLightBall(Transform tr, int moveToTargetId = 1)
    {
        // Projects the chest through the follow camera into viewport space, then back out through
        // the UI camera, so the orb starts over the chest on the UI layer at depth 10.
        var viewpos = mapGenerator.followCamera.GetComponent<Camera>().WorldToViewportPoint(tr.position);
        var pos = uiCam.ViewportToWorldPoint(viewpos);
        pos.z = 10;
        var orb = Instantiate(lightOrbPrefab);
        orb.transform.position = pos;
        Transform target;
        if (moveToTargetId == 1)
        {
            target = battleMgr.view.treasureNum.transform;
        }
        else if (moveToTargetId == 2)
        {
            target = battleMgr.view.rareTreasureNum.transform;
        }
        else
        {
            target = battleMgr.view.actOrbNum.transform;
        }

        var main = orb.GetComponent<ParticleSystem>().main;
        main.startColor = orbColors[moveToTargetId - 1];

        var p = target.position;
        // The target is offset 0.07 to the left of the counter.
        p.x -= 0.07f;
        p.z = 10;
        var sequence = DOTween.Sequence();
        // The full flight takes 1.7s: a 0.2s wait, a 1s jump, then a 0.5s shrink before the orb is
        // destroyed.
        sequence
            .AppendInterval(0.2f)
            .Append(orb.transform.DOJump(p, 0.5f, 1, 1f).SetEase(Ease.InOutQuart))
            .Append(orb.transform.DOScale(0f, 0.5f))
            .OnComplete(() => { Destroy(orb); });
    }

    public void TapChangeCamera()
    {
        // Cycles through the values: Default (1) goes to 2 (Second), and Second (2) goes to 3,
        // which is above 2 and wraps to 1 (Default).
        var i = (int) cameraMode + 1;
        if (i > 2)
        {
            i = 1;
        }

        cameraMode = (CameraMode) i;
        switch (cameraMode)
        {
            case CameraMode.Default:
                mapGenerator.followCamera.ChangeDelay(7f, 5f, 2f, 3f, 0.5f);
                break;
            case CameraMode.Second:
                mapGenerator.followCamera.ChangeDelay(5f, 2f, 2f, 3f, 1f);
                break;
            default:
                break;
        }
    }

    public void OnChangeGameSpeedSlider(float val)
    {
        // Stores the speed so that Start and unpausing can restore it.
        GameMgr.Instance.gameSpeed = val;
        Time.timeScale = val;
    }

    private enum CameraMode
    {
        Default = 1,
        Second = 2
    }

    public void TapRetire()
    {
        var conf = NortificationMgr.Instance.Confirm(LocalizeMgr.Instance.Get("ESCAPE"));
        // Confirming goes through EndDungeon with its default fade.
        conf.ok.onClick.AddListener(() => EndDungeon());
    }

    public void TapQuit()
    {
        var conf = NortificationMgr.Instance.Confirm(LocalizeMgr.Instance.Get("QUIT"));
        conf.ok.onClick.AddListener(() => Application.Quit());
    }

    public void OVCPause(bool isOn)
    {
        pausePanel.SetActive(isOn);
        if (isOn)
        {
            // A timeScale of 0 also freezes tweens and the scaled WaitForSeconds used here.
            // Unpausing restores the saved speed, not 1.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = GameMgr.Instance.gameSpeed;
        }
    }

    /// <summary>
    /// Spends a day and deletes the saved run, so the next Start generates a new dungeon. Clear
    /// passes false to stay on the result panel.
    /// </summary>
    public void EndDungeon(bool isMoveHome = true)
    {
        GameMgr.Instance.SpentDay();
        SaveMgr.Instance.SaveDay();
        SaveMgr.Instance.DeleteDungeon();
        if (isMoveHome)
        {
            MoveHome();
        }
    }

    public void MoveHome()
    {
        // After the last day the run ends on Score instead of Home.
        if (GameMgr.Instance.OverLastDay)
        {
            Initiate.Fade("Score", Color.black, MagicNum.FADETIME);
        }
        else
        {
            Initiate.Fade(MagicNum.SceneUI, Color.black, MagicNum.FADETIME);
        }
    }
}
