/*
 * Shows a talent in the status or player-generation view. It sets the background from the talent
 * sprite and lights one star per rarity.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

//StatusModalで使用する
public class StatusTalentTgl : MonoBehaviour {
    public enum Mode {
        STATUS,
        PLAYERGEN
    }

    public Image bg;
    public Mode mode;
    public List<GameObject> stars;
    public Talent talent;

    //初期化時　引数にitem渡してバックグラウンドと星をスキル枠にあったものに変える
    public void Init(Talent t, Mode mode = Mode.STATUS){
        this.mode = mode;
        talent = t;
        bg.sprite =  t.GetSprite;

        // Stars are only switched on, so the list needs at least rarity entries.
        for(int i = 0; i < t.rarity; ++i){
            stars[i].SetActive(true);
        }
    }
}
