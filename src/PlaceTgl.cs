/*
 * Stage-select toggle that loads its place from the preset placeId. It shows itself only when the
 * place that unlocks it has been cleared, and it marks places that have a temporary clear.
 */
using UnityEngine;
using UnityEngine.UI;

//ステージ選択画面で使用する
public class PlaceTgl : MonoBehaviour {
    public int placeId;
    public GameObject tmpClear;
    public Place place;

    public void Init(){
        // placeId must be set before Init, and place is only valid after this lookup.
        place = SingletonMonoBehaviour<DB>.Instance.FindPlace(placeId);

        //解放条件が整っていない場所は表示しない
        if(SingletonMonoBehaviour<GameMgr>.Instance.clearedPlaceIds.Contains(place.openId)){
            this.gameObject.SetActive(true);
        }else{
            this.gameObject.SetActive(false);
        }

        //開催中か判断
        if(SingletonMonoBehaviour<GameMgr>.Instance.clearedPlaceTmpIds.Contains(place.id)){
            tmpClear.SetActive(true);
        }
    }
}
