/*
 * Shows one status effect as an icon with a countdown. Init starts the remaining time at
 * affectTime and subtracts elapsed time each frame. The radial fill shows the fraction left.
 * OnDisableBuff turns true once the time reaches zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BuffIcon : MonoBehaviour {

    public Image img;
    public FloatReactiveProperty RemainTime;

    public StatusEffect effect;

    public ReactiveProperty<bool> OnDisableBuff;

    public void Init(StatusEffect e)
    {
        this.effect = e;
        RemainTime.Value = e.affectTime;

        img.sprite = GetSprite(e.sprite);

        OnDisableBuff = RemainTime.Select(z => z <= 0).ToReactiveProperty();

        Observable.EveryUpdate()
            .Subscribe(_ =>
            {
                RemainTime.Value -= Time.deltaTime;

                // 円形ゲージ満タン率0～1)
                if (img != null)
                {
                    img.fillAmount = RemainTime.Value / effect.affectTime;
                }

            }).AddTo(gameObject);
    }

    public Sprite GetSprite(string str)
    {
        // Any lookup exception yields a null sprite.
        Sprite sp = null;
        try
        {
            sp = ImageMgr.Instance.FindActByString(str);
        }
        catch (System.Exception)
        {
        }

        return sp;
    }

}
