/*
 * Button for a place that shows its title and hides the effect text behind placeholder question
 * marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceBtn : MonoBehaviour {
    public Place place;
    public Text title;
    public Text effect;

    //場所情報を入力する
    public void Init(Place place){
        this.place = place;
        title.text = place.title;
        effect.text = "?????";
    }

    public void Tap(){

    }
}
