/*
 * Treasure placed in the dungeon that remembers its position and plays its open animation on
 * request. Taps are reported to DungeonMgr as a tap on this object's cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TreasureObject : MonoBehaviour, IPointerClickHandler {
    //所属するcell
    public TreasurePosition treasurePosition;

    //設定
    public void Init(TreasurePosition p){
        treasurePosition = p;
    }

    //開封アニメーション
    public void OpenAnim(){
        // Plays the default clip of the Animation component on this object.
        var ani = this.GetComponent<Animation>();
        ani.Play();
    }

    //タップされたらcellにTapCell発動
    void IPointerClickHandler.OnPointerClick (PointerEventData eventData){
        //タップ
        SingletonMonoBehaviour<DungeonMgr>.Instance.TapCell(this.gameObject);
    }
}
