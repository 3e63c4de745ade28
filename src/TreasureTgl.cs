/*
 * Treasure chest reveal for a looted item. Init chooses the chest sprites. StartAnim opens the
 * chest, plays sound and particles by rarity, waits, and then shows the item in its EquippableTgl.
 * Onselected passes that toggle's selection stream through, so subscribers hear the inner toggle
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class TreasureTgl : MonoBehaviour {
    //モーダルで破棄する
    public EquippableTgl equippableTgl;

    public Image closeImg;
    public Sprite closeImgRare;
    public Image openImg;
    public Sprite openImgRare;
    public Sprite closeImgAct;
    public Sprite openImgAct;

    //もしレアの時はレアのプレハブをはっせいさせる
    public GameObject rareParticle;
    public GameObject uniqueParticle;
    private Equippable equippable;

    //isRareがtrueの時はメタルのイメージに、falseの時は通常画像と から画像を返送する
    //equippableTgl はbigモードをfalseにして、selectとselectobeserble受け取る
    public void Init(bool isRare, Equippable e, bool isActOrb = false){
        equippable = e;

        // Act orb sprites take priority over the rare ones; with neither flag set the prefab's
        // sprites stay.
        if(isActOrb){
            closeImg.sprite = closeImgAct;
            openImg.sprite = openImgAct;
        }else if(isRare){
            closeImg.sprite = closeImgRare;
            openImg.sprite = openImgRare;
        }
    }

    public void StartAnim(float equipAppearDelay){
        // DOTween sequences play automatically, so the steps below run in order right after this
        // call.
        var seqman = DOTween.Sequence();

        seqman.AppendCallback(() => {
            openImg.gameObject.SetActive(true);
            closeImg.gameObject.SetActive(false);

            //SE
            SingletonMonoBehaviour<SoundMgr>.Instance.PlayTreasureOpenSE();

            //レアリティに応じた演出
            if(equippable.rarity == Equippable.Rarity.Rare){
                SingletonMonoBehaviour<SoundMgr>.Instance.PlayRareGetSE(0.2f);
                rareParticle.SetActive(true);
            }else if(equippable.rarity == Equippable.Rarity.Unique){
                SingletonMonoBehaviour<SoundMgr>.Instance.PlayUniqueGetSE(0.2f);
                uniqueParticle.SetActive(true);
            }
        });

        // Pause in seconds between the chest opening and the item appearing.
        seqman.AppendInterval(equipAppearDelay);

        seqman.AppendCallback(() => {
            // Turned off before Init so act orb icons keep their prefab size instead of the 28x28
            // big-mode size.
            equippableTgl.bigMode = false;

            //装備を出現
            equippableTgl.Init(equippable);

            //シェイク
            equippableTgl.img.transform.DOShakeScale(0.3f, 1, 10, 90f, true);

            //宝を消す
            openImg.DOFade(0.5f, 0.8f);
        });
    }

    public UniRx.Subject<EquippableTgl> Onselected {
        get { return equippableTgl.OnSelected; }
    }
}
