/*
 * Switches the target image between the active and inactive sprite to show whether a favorite flag
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FavoriteTgl : MonoBehaviour {
    public Sprite active;
    public Sprite noActive;
    public Image target;

    public void Init(bool isActive){
        if(isActive){
            target.sprite = active;
        }else{
            target.sprite = noActive;
        }
    }
}
