/*
 * Shows a trophy and turns its image on only when the trophy is owned; otherwise the image is left
 * as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyTgl : MonoBehaviour {
    public Image image;

    [System.NonSerialized]
    public Trophy trophy;

    public void Init(Trophy t){
        this.trophy = t;

        if(trophy.owned){
            image.gameObject.SetActive(true);
        }
    }
}
