/*
 * Shows one generated player candidate. It stores the job and talents, looks up the icon for the
 * avatar id, and lights one star per job rarity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GeneratedPlayerTgl : MonoBehaviour {
    public Image img;

    //初期値
    public Job job;
    public List<Talent> talents;
    public List<GameObject> stars;
    public int avatorId;


    public void Init(Job j, List<Talent> talents, int id){
        this.talents = talents;
        this.job = j;

        img.sprite = SingletonMonoBehaviour<ImageMgr>.Instance.FindPlayerIcon(id);

        // Rarity 3 activates stars[0] through stars[2], so the list needs at least as many entries
        // as the rarity.
        for(int i = 0; i < j.rarity; ++i){
            stars[i].SetActive(true);
        }

        avatorId = id;
    }
}
