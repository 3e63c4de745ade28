/*
 * Wraps an equippable toggle for one equipment slot and shows the slot's kind label only while
 * nothing is equipped there.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EquipKindTgl : MonoBehaviour {
    public Equipment.Kind kind;
    public int slot; //タップしたとき、EquippableTglに返す数値
    public GameObject kindName;
    public EquippableTgl equippableTgl;

    //latestのequippableを入力する
    public void Init(Equippable e){
        //設定する
        equippableTgl.Init(e);

        //表示と非表示
        if(e == null){
            // Null means the slot is empty, so the kind name stands in for the missing icon.
            kindName.SetActive(true);
        }else{
            kindName.SetActive(false);
        }
    }
}
