/*
 * Backs the settings screen. Start copies the current volumes, language, user id, version and
 * point total into the controls, and adds one button per purchasable product. Slider releases and
 * language toggles write their change straight to the save. Other handlers retire the run, open
 * help pages, reveal a hidden panel or start user data export and import.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TMPro;

public class SettingMgr : SingletonMonoBehaviour<SettingMgr> {
    public Toggle enTgl;
    public Toggle jpTgl;
    public Slider bgm;
    public Slider se;
    public GameObject secretPanel;
    public TextMeshProUGUI userId;
    public GameObject pointBtnPrefab;
    public GameObject pointBtnParent;
    public TextMeshProUGUI pointTxt;
    public TextMeshProUGUI versionTxt;
    /// <summary>
    /// Counts taps on the hidden button; it is never reset, so once the panel has been revealed,
    /// further taps show it again.
    /// </summary>
    int secretNum = 0;
    public GameObject tapBlockPanel;
    void Start () {
        ShowPoint();
        bgm.value = SoundMgr.Instance.BGMVolume;
        se.value = SoundMgr.Instance.SEVolume;
        // Exactly one of the two language toggles is set on, matching the saved language.
        if (GameMgr.Instance.lang == GameMgr.Lang.JP) {
           jpTgl.isOn = true;
            enTgl.isOn = false;
        }
        else {
            jpTgl.isOn = false;
            enTgl.isOn = true;
        }
        userId.text = "User Id: " + FirebaseMgr.Instance.ShowUesrID();
        versionTxt.text = LocalizeMgr.Instance.Get("VERSION");
        this.InitPurchase();
    }
    public void ShowPoint () {
        pointTxt.text = GameMgr.Instance.point.ToString() + " point";
    }
    public void InitPurchase () {
        var pm = GameMgr.Instance.iap;
        // Without a store controller, no purchase buttons are created.
        if (pm.controller == null) return;
        foreach (var product in pm.controller.products.all) {
            // Products that can't be bought right now get no button.
            if (product.availableToPurchase) {
                var p = Instantiate(pointBtnPrefab);
                p.transform.SetParent(pointBtnParent.transform, false);
                p.GetComponent<PurchaseBtn>().Init(product);
            }
        }
    }
    /// <summary>
    /// The volume is applied and saved only when the slider is released, not on every move while
    /// dragging.
    /// </summary>
    public void PointerUpBGMSlider () {
        SoundMgr.Instance.SetBGMVolume(bgm.value);
        SaveMgr.Instance.SaveVol();
    }
    public void PointerUpSESlider () {
        SoundMgr.Instance.SetSEVolume(se.value);
        SaveMgr.Instance.SaveVol();
    }
    public void Quit () {
        Application.Quit();
    }
    public void Retire () {
        // Before the last day, retiring jumps to the last day, saves it and returns to the UI
        // scene. On the last day it goes to the Score scene instead.
        if (!GameMgr.Instance.IsLastDay) {
            var con = NortificationMgr.Instance.Confirm(LocalizeMgr.Instance.Get("ST_RETIRE2"));
            con.ok.onClick.AddListener(() => {
                GameMgr.Instance.GoLastDay();
                SaveMgr.Instance.SaveDay();
                Initiate.Fade(MagicNum.SceneUI, Color.black, MagicNum.FADETIME);
            });
        }
        else {
            var con = NortificationMgr.Instance.Confirm(LocalizeMgr.Instance.Get("ST_RETIRE3"));
            con.ok.onClick.AddListener(() => {
                Initiate.Fade("Score", Color.black, MagicNum.FADETIME);
            });
        }
    }
    public void OnvalueChangeJP (bool on) {
        // Only the toggle turning on acts, so the other toggle's off event changes nothing.
        if (on) {
            GameMgr.Instance.lang = GameMgr.Lang.JP;
            SaveMgr.Instance.SaveLang();
        }
    }
    public void OnvalueChangeEN (bool on) {
        if (on) {
            GameMgr.Instance.lang = GameMgr.Lang.EN;
            SaveMgr.Instance.SaveLang();
        }
    }
    public void Help () {
        if (LocalizeMgr.Instance.IsJP) {
            Application.OpenURL("http://help.example/lr-help-jp/");
        }
        else {
            Application.OpenURL("http://help.example/lr-help-en/");
        }
    }
    public void TapSecretBtn () {
        secretNum++;
        // The panel appears on the fifth tap and stays shown on later taps.
        if (secretNum >= 5) {
            secretPanel.SetActive(true);
        }
    }
    public void TapExportBtn () {
        // Passes true to the Firebase user data send.
        FirebaseMgr.Instance.SendUserData(true);
    }
    public void TapImportBtn () {
        // The tap-block panel is passed to the Firebase present check.
        FirebaseMgr.Instance.CheckPresent(tapBlockPanel);
    }
}
