/*
 * Shows one act in the status screen with its icon, a color frame and its SP cost, and hides the
 * cost for auto acts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class StatusActTgl : MonoBehaviour {
    public List<Sprite> sprites;
    public Image img;
    public Image frame;

    public Act act;
    public TextMeshProUGUI sp;
    public void Init(Act act){
        this.act = act;
        this.img.sprite = act.GetSprite;
        // The color value is the index itself, so color 1 uses sprites[1].
        this.frame.sprite = sprites[(int)act.color];

        if(act.isAuto){
            sp.gameObject.SetActive(false);
        }else{
            sp.text = act.SP.ToString();
        }
    }
}
