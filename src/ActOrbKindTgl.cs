/*
 * Shows one orb-color slot. Init picks a frame sprite by color and labels the slot with the color
 * name. Show then swaps between that label and the equipped item's sprite, depending on whether an
 * item is present.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

//全選択では使用しない
//個別に画像を表示する
public class ActOrbKindTgl : MonoBehaviour {
    public TextMeshProUGUI text;
    public Image img;
    public int slot;

    public Act.Color kind;
    public List<Sprite> sprites;
    public Image frame;

    public void Init(int slot, Act.Color k){
        // Color values start at 1 here, so color 1 maps to sprites[0].
        this.frame.sprite = sprites[(int)k -1];
        this.slot = slot;
        this.kind = k;

        text.text = kind.ToString();
    }

    /// <summary>
    /// A null item leaves the color name visible as the empty-slot placeholder; otherwise the item
    /// icon replaces it.
    /// </summary>
    public void Show(Equippable e){
        if(e == null){
            img.gameObject.SetActive(false);
            text.gameObject.SetActive(true);
        }else{
            img.gameObject.SetActive(true);
            text.gameObject.SetActive(false);
            img.sprite = e.GetSprite;
        }
    }
}
