/*
 * Displays one equippable item as a selectable toggle. Init fills the icon, rarity background and
 * favorite marker, then forwards each switch-on of the Toggle through the OnSelected subject.
 * SetEquippedMark asks the game core whether the current item is equipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

//装備選択トグル。スロット・アイテム
//タップされたらEquippableが追加されたコレクション(itemcontrollerが管理)
//EuipModal作成時に必要
public class EquippableTgl : MonoBehaviour {
    public Image img;
    public Image bg;
    public List<Sprite> bgList;
    public GameObject fav;
    public GameObject equippedMark;
    public Equippable equippable;
    public bool bigMode = true;

    public void Init(Equippable e){
        equippable = e;

        if(e == null){
            img.gameObject.SetActive(false);
            // An empty slot uses the first background; items use rarity minus one, so rarity 1
            // also lands on bgList[0].
            bg.sprite = bgList[0];
        }else{
            // Only in big mode are act orb icons resized, to 28x28; other items keep the prefab
            // size.
            if(bigMode && e is ActOrb){
                 img.rectTransform.sizeDelta = new Vector2(28,28);
            }

            img.gameObject.SetActive(true);
            bg.gameObject.SetActive(true);
            img.sprite = e.GetSprite;
            bg.sprite = bgList[(int)e.rarity - 1];

            //お気に入りを反映させる
            if(fav != null && equippable is ActOrb){
                ActOrb orb = (ActOrb)equippable;
                fav.SetActive(orb.favorite);
            }
        }

        // Only switches to on are forwarded, and the subscription is tied to this GameObject so it
        // ends when the object is destroyed.
        this.GetComponent<Toggle>().OnValueChangedAsObservable()
            .Where(x => x)
            .Subscribe(_ => OnSelected.OnNext(this))
            .AddTo(this.gameObject); //破棄時の解除
    }

    /// <summary>
    /// Emits this toggle each time it is switched on; TreasureTgl.Onselected exposes this same
    /// subject.
    /// </summary>
    public UniRx.Subject<EquippableTgl> OnSelected = new UniRx.Subject<EquippableTgl>();

    //装備中を反映する
    public void SetEquippedMark(){
        equippedMark.SetActive(SingletonMonoBehaviour<GameMgr>.Instance.core.AlreadyEquipped(equippable));
    }
}
