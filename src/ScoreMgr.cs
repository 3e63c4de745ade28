/*
 * Runs the end-of-run score screen. Start backs up points and trophies first and shows the final
 * stats while the equipment is still on. It then clears equipment, day, kill counters and
 * temporary clears, saving each, and awards points. The ending text comes from which special place
 * ids were cleared. DOTweet posts that text with a screenshot.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using TMPro;
using System.Collections.Generic;
using Google2u;
using UnityEngine.UI;
using System.Linq;

public class ScoreMgr : MonoBehaviour {
    public TextMeshProUGUI pointTxt;
    public TextMeshProUGUI lastWord;
    public GameObject talentPrefab;
    public GameObject talentParent;
    public TextMeshProUGUI lvTxt;
    public TextMeshProUGUI jobTxt;
    public List<TextMeshProUGUI> statusList;
    public Image playerImg;
    /// <summary>
    /// Remains 0 when none of the checked place ids were cleared, which selects the default ending.
    /// </summary>
    int endType;
    string imgName = "tweet.png";
    void Start() {
        Time.timeScale = 1f;
        // Runs before any reset, so the backup holds the points and trophies from before this
        // screen's award.
        SaveMgr.Instance.SaveBackup();
        // Called before ResetEquips so the stats shown still include equipment.
        ShowAllStatus();
        // Deletes the saved job id.
        ES2.Delete(SaveMgr.JOBID);
        GameMgr.Instance.core.ResetEquips();
        GameMgr.Instance.im.AllDropEquips();
        GameMgr.Instance.im.AllUnequip();
        SaveMgr.Instance.SaveEquip();
        SaveMgr.Instance.SaveActOrb();
        GameMgr.Instance.ResetDay();
        SaveMgr.Instance.SaveDay();
        playerImg.sprite = ImageMgr.Instance.FindPlayerIcon(GameMgr.Instance.core.avatorId);
        // The kill count is scaled by the best boss bonus and the score effect, then truncated.
        // With 40 kills, a 50% boss bonus and a 25% effect it gives 40 × 1.5 × 1.25 = 75.
        var addpercent = 1f + GameMgr.Instance.core.EffectValue(Effect.Kind.ScoreAdd) / 100f;
        var multiple = 1f + GameMgr.Instance.defeatMaxPointBoss / 100f;
        var pointplus = (int)(GameMgr.Instance.defeatEnemy * multiple * addpercent);
        this.pointTxt.text =
            LocalizeMgr.Instance.Get("SC1") + " " + GameMgr.Instance.defeatEnemy + "\n" +
            LocalizeMgr.Instance.Get("SC2") + " " + GameMgr.Instance.defeatMaxPointBoss + "%\n" +
            LocalizeMgr.Instance.Get("SC3") + " " + GameMgr.Instance.core.EffectValue(Effect.Kind.ScoreAdd) + "%\n" +
            "-----\n" +
        LocalizeMgr.Instance.Get("SC4") + " " + pointplus;
        GameMgr.Instance.AddPoint(pointplus);
        SaveMgr.Instance.SavePoint();
        GameMgr.Instance.defeatEnemy = 0;
        SaveMgr.Instance.DefeatNum();
        GameMgr.Instance.defeatMaxPointBoss = 0;
        SaveMgr.Instance.SaveDefeatMaxPointBoss();
        // If more than one id was cleared, the lowest one checked wins: 101 before 102 before 103.
        if (GameMgr.Instance.clearedPlaceTmpIds.Contains(101)) endType = 1; else
        if (GameMgr.Instance.clearedPlaceTmpIds.Contains(102)) endType = 2; else
        if (GameMgr.Instance.clearedPlaceTmpIds.Contains(103)) endType = 3;
        this.lastWord.text = Ending(endType);
        // Cleared only after endType is taken from it, because the reset loses which places were
        // cleared.
        GameMgr.Instance.clearedPlaceTmpIds = new HashSet<int>();
        SaveMgr.Instance.SaveClearTmp();
        foreach (var talent in GameMgr.Instance.core.talents) {
            var t = Instantiate(talentPrefab);
            t.transform.SetParent(talentParent.transform, false);
            t.GetComponent<StatusTalentTgl>().Init(talent, StatusTalentTgl.Mode.STATUS);
            // The talents are shown for display only and can't be tapped.
            t.GetComponent<Toggle>().interactable = false;
        }
    }
    void ShowAllStatus() {
        var c = GameMgr.Instance.core;
        lvTxt.text = c.ToString("t");
        jobTxt.text = c.ToString("j");
        statusList[0].text = c.TotalHP.ToString();
        statusList[1].text = c.TotalSP.ToString();
        statusList[2].text = c.TotalATK.ToString();
        statusList[3].text = c.TotalDEF.ToString();
        statusList[4].text = c.TotalEVADE.ToString() + "%";
        statusList[5].text = c.TotalGUARD.ToString() + "%";
        statusList[6].text = c.TotalCRIT.ToString() + "%";
        statusList[7].text = c.TotalCRITDMG.ToString() + "%";
    }
    public string Ending(int endType = 0) {
        string lasttxt;
        // Ending types 0, 1 and 2 pick their own text, and any other value falls through to the
        // last key.
        if (endType == 0) lasttxt = "S10"; else
        if (endType == 1) lasttxt = "S11"; else
        if (endType == 2) lasttxt = "S12"; else
        lasttxt = "S13";
        return LocalizeMgr.Instance.Get(lasttxt);
    }
    public void TapOK() {
        Initiate.Fade("Title", Color.black, MagicNum.FADETIME);
    }
    public void TapTweet() {
        StartCoroutine(DOTweet());
    }
    IEnumerator DOTweet() {
        // The capture finishes after this frame, so the one-second wait gives the file time to be
        // written before its path under persistentDataPath is posted.
        ScreenCapture.CaptureScreenshot(imgName);
        yield return new WaitForSeconds(1f);
        var imgPath = Application.persistentDataPath + "/" + imgName;
        var ending = Ending(endType);//最後の言葉取る
        // Only the hashtag depends on the language; the text and image are the same.
        if (LocalizeMgr.Instance.IsJP) {
            SWorker.SocialWorker.PostTwitter(ending, "#終末ローグ", imgPath);
        }
        else {
            SWorker.SocialWorker.PostTwitter(ending, "#LastRogue", imgPath);
        }
    }
}
