/*
 * Drives the character creation screen. A tier toggle asks for a paid confirmation. On OK it
 * spends the points, saves them, and replaces the candidate toggles with a new batch that fades in
 * one by one. Tapping a candidate shows its avatar, its job and a toggle per talent. GoHome turns
 * the last tapped candidate into the player core, saves it and changes scene. Because the field
 * selected is set only by TapPlayerTgl, GoHome does nothing until some candidate has been tapped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using Google2u;
using TMPro;

public class PlayerGenMgr : MonoBehaviour {
    /// <summary>
    /// The avatar object currently on display; TapPlayerTgl destroys it and puts the newly
    /// instantiated one in its place.
    /// </summary>
    public GameObject avator;  
    public GameObject avatorParent;
    public GameObject leftCanvas;  
    public GameObject genPlayerPrefab;
    public GameObject genPlayerParent;
    public GameObject talentPrefab;
    public GameObject talentNoPrefab;
    public GameObject talentParent;
    /// <summary>
    /// Talent toggles of the shown candidate, destroyed and rebuilt on each candidate tap and
    /// emptied by ResetShowing.
    /// </summary>
    List<GameObject> talentTgls = new List<GameObject>();
    public List<Toggle> playerGenTierTgls;
    public TextMeshProUGUI playerDescriptionTitle;
    public TextMeshProUGUI talentDesc;
    public TextMeshProUGUI talentTitle;
    public GameObject goBtn;
    /// <summary>
    /// Stays null until the first confirmed generation, which is why GenPlayers checks it before
    /// destroying old candidates.
    /// </summary>
    private List<GameObject> playerTgls;
    GeneratedPlayerTgl selected;
    /// <summary>
    /// The left panel stays hidden until a batch is generated. The Where filter runs GenPlayers
    /// only when a tier toggle turns on, not when it turns off.
    /// </summary>
    void Start() {
        leftCanvas.SetActive(false);
        ResetShowing();
        playerGenTierTgls.ForEach(z => {
            z.GetComponent<Toggle>().OnValueChangedAsObservable().Where(y => y).Subscribe(y => {
                GenPlayers(z.GetComponent<PlayerGenTgl>().id);
            });
        });
    }
    /// <summary>
    /// Shows only the tiers whose id does not exceed the unlocked maximum; with a maximum of 2,
    /// toggles 1 and 2 are shown and 3 is hidden.
    /// </summary>
    public void EnableTierTgls() {
        var maxTier = GameMgr.Instance.tech.EnablePlayerGenTier;
        playerGenTierTgls.ForEach(z => {
            var id = z.GetComponent<PlayerGenTgl>().id;
            if (id <= maxTier) {
                z.gameObject.SetActive(true);
            }
            else {
                z.gameObject.SetActive(false);
            }
        });
    }
    /// <summary>
    /// Only the confirmation dialog is shown here; every change waits for the OK click.
    /// </summary>
    public void GenPlayers(int tier) {
        var rankRow = DB.Instance.FindPlayerGenerateRank(tier);
        var price = rankRow._price;
        var rank = rankRow._rank;
        var message = LocalizeMgr.Instance.Get("POINT2") + " " + price + "\n" +
        LocalizeMgr.Instance.Get("POINT1") + " " + GameMgr.Instance.point + "\n" +
        LocalizeMgr.Instance.Get("GP2") + " " + rank + "\n" +
        LocalizeMgr.Instance.Get("GP3") + " " + rankRow._talentMaxLv;
        var con = NortificationMgr.Instance.Confirm(message);
        con.ok.onClick.AddListener(() => {
            // If the points can't be spent, the click ends here and the current candidates stay as
            // they are.
            if (!GameMgr.Instance.SpentPoint(price)) return;
            SaveMgr.Instance.SavePoint();
            // Stops a running fade-in before its objects are destroyed below.
            StopAllCoroutines();
            ResetShowing();
            leftCanvas.SetActive(true);
            if (playerTgls != null) {
                playerTgls.ForEach(z => {
                    Destroy(z);
                });
            }
            playerTgls = new List<GameObject>();
            // Each candidate gets a job drawn at random from this rank's job ids and talents
            // capped at the rank's talent max level.
            for (int i = 0; i < GameMgr.Instance.tech.GenerateCharacterNum; i++) {
                var job = new Job(DB.Instance.FindJob(Enhancer.PickRandom(rankRow._jobIds)));
                var avatorId = ImageMgr.Instance.GenPlayerAvatorId;
                var player = Instantiate(genPlayerPrefab);
                // Starts invisible so ShowPlayerTgls can fade it in.
                player.GetComponent<CanvasGroup>().alpha = 0f;
                player.transform.SetParent(genPlayerParent.transform, false);
                player.GetComponent<Toggle>().group = genPlayerParent.GetComponent<ToggleGroup>();
                player.GetComponent<GeneratedPlayerTgl>().Init(job, GameMgr.Instance.GenTalents(rankRow._talentMaxLv), avatorId);
                player.GetComponent<Toggle>().OnValueChangedAsObservable().Where(z => z).Subscribe(z => {
                    this.TapPlayerTgl(player.GetComponent<GeneratedPlayerTgl>());
                }).AddTo(player);
                playerTgls.Add(player);
            }
            StartCoroutine(ShowPlayerTgls(playerTgls));
        });
    }
    void ResetShowing() {
        goBtn.SetActive(false);
        talentDesc.text = string.Empty;
        talentTitle.text = string.Empty;
        playerDescriptionTitle.text = string.Empty;
        talentTgls.ForEach(z => {
            Destroy(z);
        });
        talentTgls = new List<GameObject>();
    }
    /// <summary>
    /// Starts a one-second fade and shake on each object, then waits 0.2 seconds before the next.
    /// The animations overlap, so with five candidates the last one starts at 0.8 seconds.
    /// </summary>
    IEnumerator ShowPlayerTgls(List<GameObject> goList) {
        foreach (var go in goList) {
            go.GetComponent<CanvasGroup>().DOFade(1f, 1f);
            go.transform.DOShakeScale(1f, 1f, 10, 90, true);
            yield return new WaitForSeconds(0.2f);
        }
    }
    public void TapPlayerTgl(GeneratedPlayerTgl g) {
        // GoHome reads this later to build the player.
        selected = g; //ここでselectedを参照する
        GameObject newAvator = Instantiate(ImageMgr.Instance.FindPlayer(g.avatorId));
        Destroy(avator);
        avator = newAvator;
        avator.transform.SetParent(avatorParent.transform, false);
        var unit = avator.GetComponent<PlayerUnit>();
        unit.SetAnim();
        unit.MotionIdle2();
        this.playerDescriptionTitle.text = Job.ToStringKind(g.job.kind);
        talentTgls.ForEach(z => {
            Destroy(z);
        });
        talentTgls = new List<GameObject>();
        foreach (var talent in g.talents) {
            // Talents enabled at level 0 get a toggle that shows their details. The others get a
            // placeholder that shows only the level they need.
            if (talent.IsEnable(0)) {
                var tgl = Instantiate(talentPrefab);
                tgl.transform.SetParent(talentParent.transform, false);
                tgl.GetComponent<Toggle>().group = talentParent.GetComponent<ToggleGroup>();
                tgl.GetComponent<StatusTalentTgl>().Init(talent, StatusTalentTgl.Mode.PLAYERGEN);
                tgl.GetComponent<Toggle>().OnValueChangedAsObservable().Where(z => z).Subscribe(z => {
                    TapTalentTgl(talent);
                });
                talentTgls.Add(tgl);
            }
            else {
                var tgl = Instantiate(talentNoPrefab);
                tgl.transform.SetParent(talentParent.transform, false);
                tgl.GetComponent<Toggle>().group = talentParent.GetComponent<ToggleGroup>();
                tgl.GetComponent<Toggle>().OnValueChangedAsObservable().Where(z => z).Subscribe(z => {
                    TapNoTalentTgl(talent);
                });
                talentTgls.Add(tgl);
            }
        }
        // The go button appears only once a candidate has been shown.
        goBtn.SetActive(true);
    }
    public void TapTalentTgl(Talent t) {
        this.talentTitle.text = t.ToString("t");
        this.talentDesc.text = t.ToString("e");
    }
    public void TapNoTalentTgl(Talent t) {
        this.talentTitle.text = LocalizeMgr.Instance.Get("TT");
        this.talentDesc.text = LocalizeMgr.Instance.Get("TL") + " " + t.requireLv;
    }
    /// <summary>
    /// Saves the job, avatar and talents, then the total experience, before fading to the UI scene.
    /// </summary>
    public void GoHome() {
        if (selected != null) {
            var core = new PlayerCore(selected.job, selected.avatorId, selected.talents);
            GameMgr.Instance.core = core;
            SaveMgr.Instance.SavePlayer();
            SaveMgr.Instance.SaveTotalExp();
            Initiate.Fade(MagicNum.SceneUI, Color.black, MagicNum.FADETIME);
        }
    }
}
