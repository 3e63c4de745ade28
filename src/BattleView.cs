/*
 * Battle HUD: text fields and bars for depth, treasure counts, HP, SP, level and experience, with
 * bar fills tweened by DOTween. Its other methods spawn prefabs for damage popups and hit, heal,
 * buff, death and level-up effects. Most are parented to the target unit and destroyed after a
 * fixed delay. The buff effect is returned to the caller instead, and the death effect is left
 * attached to the target.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BattleView : MonoBehaviour {

    public TextMeshProUGUI depth;

    public TextMeshProUGUI expTxt;

    public TextMeshProUGUI treasureNum;
    public TextMeshProUGUI rareTreasureNum;
    public TextMeshProUGUI actOrbNum;

    public TextMeshProUGUI enemyName;

    public TextMeshProUGUI playerHP;
    public TextMeshProUGUI playerSP;
    public TextMeshProUGUI playerLv;
    public TextMeshProUGUI enemyHP;

    public Image playerHpBar;
    public Image playerSpBar;
    public Image enemyHpBar;
    public Image playerExpBar;

    public GameObject popupDamagePrefab;
    public GameObject popupDamageParent;
    public GameObject hitEffectPrefab;
    public GameObject buffEffectPrefab;
    public GameObject healEffectPrefab;
    public GameObject diePrefab;
    public GameObject lvupPrefab;


    public void ShowTreasureNum(int num, int treasureType)
    {
        TextMeshProUGUI t;
        // Type 1 is normal treasure and 2 is rare; any other value updates the act-orb count.
        if (treasureType == 1)
        {
            t = treasureNum;
        }
        else if (treasureType == 2)
        {
            t = rareTreasureNum;
        }
        else
        {
            t = actOrbNum;
        }

        t.text = num.ToString();
    }

	public void SetDepth(int val)
	{
        // E.g. 12 shows as "12F".
        depth.text = val + "F";
    }
	
    public void SetHPBar(int current, int max)
    {
        playerHP.text = current + "/" + max;
        // The float cast avoids integer division, e.g. 30/120 fills to 0.25 over one second.
        playerHpBar.DOFillAmount((float)current / max, 1);
    }

    public void SetSPBar(int current, int max)
    {
        playerSP.text = current + "/" + max;
        playerSpBar.DOFillAmount((float)current / max, 1);
    }

    public void SetEnemyBar(int current, int max)
    {
        // The enemy label shows only current HP, though the bar still uses max.
        enemyHP.text = current.ToString();
        enemyHpBar.DOFillAmount((float)current / max, 1);
    }
    public void SetExpBar(PlayerCore core)
    {
        LvStatusMgr l = core.job.lvStatusMgr;
        playerExpBar.DOFillAmount(l.NextLvExpRatio, 1);
        playerLv.text = "Lv " + l.Lv;
    }

    public void SetDefeatEnemyExpTxt(int total, int add)
    {
		// E.g. total 340 with add 20 shows "340 (+20)"; add 0 or less shows the total alone.
		if (add > 0)
		{
		    expTxt.text = total + " (+" + add + ")";
		}
		else
		{
		    expTxt.text = total.ToString();
		}
        // Alpha is reset first so each call restarts the fade: in over 0.5s, hold 1s, out over
        // 0.2s.
        expTxt.alpha = 0f;
        var s = DOTween.Sequence();
        s.Append(expTxt.DOFade(1f, 0.5f));
        s.AppendInterval(1f);
        s.Append(expTxt.DOFade(0f, 0.2f));
    }

    public void PopupDamage(Unit target, int damage, string skillName, float fontSize = 0.6f, string affix = "")
    {
        if (target == null)
        {
            return;
        }
        var g = Instantiate(popupDamagePrefab);
        g.transform.SetParent(popupDamageParent.transform, false);
        // Zero damage with no affix shows just the skill name.
        if (damage == 0 && affix == string.Empty)
        {
            g.GetComponent<PopupDamage>().Init(skillName);
        }
        else
        {
            g.GetComponent<PopupDamage>().Init(damage, skillName, affix);
        }

        // うざいぐらい大きい表示
        var s = fontSize * 1.8f;
        g.transform.localScale = new Vector3(s, s, 1);

        // Screenの座標を、Cameraの座標をもとに2D変換する
        var cam = DungeonMgr.Instance.uiCam;
        // The unit is projected to screen with the main camera, then into the popup parent's local
        // space with the UI camera, since the two cameras differ.
        var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
        Vector2 pos;
        var rt = g.GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(popupDamageParent.GetComponent<RectTransform>(), screenPos, cam, out pos);
        // ダメージ表示を1段あげる
        pos.y += 20;

        rt.localPosition = pos;

        // ブレを入れて、色々とアニメしながら消す
        Vector2 endPos = pos;
        // Int Range excludes its maximum, so drift is -30..29 sideways and 30..59 upward.
        endPos.x += Random.Range(-30, 30);
        endPos.y += Random.Range(30, 60);

        Sequence vis = DOTween.Sequence();
        // Moves for 0.1s while shaking, then fades over 1s and destroys the popup when done.
        vis.Append(rt.DOLocalMove(endPos, 0.1f).SetEase(Ease.InOutCirc));
        vis.Join(rt.DOShakeScale(fontSize, 1, 10));
        
        vis.Append(g.GetComponent<CanvasGroup>().DOFade(0, 1)).OnComplete(() => { Destroy(g); });
    }

    public void DieEffect(Unit target)
    {
        var h = Instantiate(diePrefab);
        // Not destroyed here; it lives as long as the target's transform.
        h.transform.SetParent(target.transform, false);
    }

    public void HitEffect(Unit target)
    {
        // 対象者にヒットエフェクトを発生させる
        var h = Instantiate(hitEffectPrefab);
        h.transform.SetParent(target.transform, false);

        // ヒットエフェクトを0.4秒後に消しておく
        StartCoroutine(Enhancer.DelayMethod(this, 0.4f, Destroy, h));
    }

    public GameObject BuffEffect(Unit target)
    {
        var h = Instantiate(buffEffectPrefab);
        h.transform.SetParent(target.transform, false);

        // Returned so the caller decides when to remove it.
        return h;
    }

    public void HealEffect(Unit target)
    {
        // 対象者にヒールエフェクトを発生させる
        var h = Instantiate(healEffectPrefab);
        h.transform.SetParent(target.transform, false);

        // ヒールエフェクトを1秒後に消しておく
        StartCoroutine(Enhancer.DelayMethod(this, 1f, Destroy, h));
    }

    public void LvupEffect(Unit target)
    {
        var h= Instantiate(lvupPrefab);
        // Placed at the target's position without parenting, so it stays put if the unit moves;
        // destroyed after 2s.
        h.transform.position = target.transform.position;
        var l = h.GetComponentInChildren<TextMeshPro>();
        l.transform.DOShakeScale(0.5f, 1, 10);
        StartCoroutine(Enhancer.DelayMethod(this, 2f, Destroy, h));
    }
}
