/*
 * Shows one Act as a button icon and runs its cooldown. Init must get an act held elsewhere, and
 * CurrentCd must already be assigned. Each frame it adds elapsed time to CurrentCd until it
 * reaches act.CD, drawing progress as a radial fill. OnEnableAct turns true at that point. ResetCd
 * restarts the count.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

public class ActIcon : MonoBehaviour {

    public Image img;
    public Button btn;
    public TextMeshProUGUI sp;
    public Act act{ get; private set; }

    public FloatReactiveProperty CurrentCd;

    public ReactiveProperty<bool> OnEnableAct;

    //　引数actは外部から与える必要がある(Listに保持させるため)
    public void Init(Act act)
    {
        this.act = act;

        // 手動なら、消費SP表示
        if (!act.isAuto)
        {
            sp.gameObject.SetActive(true);
            sp.text = act.SP.ToString();
        }

        img.sprite = act.GetSprite;

        // Recomputed on each change of CurrentCd, so the per-frame loop stops ticking once it is
        // true.
        OnEnableAct = CurrentCd.Select(x => x >= act.CD).ToReactiveProperty();

        Observable.EveryUpdate()
            .Subscribe(_ =>
            {
                if (OnEnableAct.Value) return;
                CurrentCd.Value += Time.deltaTime;

                // 円形ゲージ満タン率0～1)
                if (img != null)
                {
                    img.fillAmount = CurrentCd.Value / act.CD;
                }

            }).AddTo(gameObject);
    }

    public void ResetCd()
    {
        CurrentCd.Value = 0;
        // Needs a BtnActAnim component on the same object.
        this.GetComponent<BtnActAnim>().Exec();
    }

    public void CountStart()
    {
    }

    public void CountStop()
    {
    }
}
