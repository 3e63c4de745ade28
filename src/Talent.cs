/*
 * A talent loaded from a TalentDB row. It picks the Japanese or English name by the current
 * language and looks up its effect. It also provides its sprite and either a title or effect text.
 */
using System;
using UnityEngine;

public class Talent{
    public int requireLv;
    public int id;
    public int img;
    public string title;
    public int rank;
    public int rarity;
    public Effect effect;

    public Talent(Google2u.TalentDBRow r){
        id = r._uid;
        if(SingletonMonoBehaviour<LocalizeMgr>.Instance.IsJP){
            title = r._name;
        }else{
            title = r._name_en;
        }
        rank = r._rank;
        rarity = r._rarity;
        this.img = r._img;
        effect = SingletonMonoBehaviour<DB>.Instance.FindEffect(r._effectId);
    }

    /// <summary>
    /// Passes when lv is at least requireLv; the constructor leaves requireLv at 0, so any
    /// non-negative level passes unless it is assigned.
    /// </summary>
    public bool IsEnable(int lv){
        return lv >= requireLv;
    }

    public Sprite GetSprite {
        get{
            return SingletonMonoBehaviour<ImageMgr>.Instance.FindTalent(img);
        }
    }

    /// <summary>
    /// "t" returns the title; every other format returns the effect's text.
    /// </summary>
    public string ToString(string format){
        if(format == "t"){
            return title;
        }else{
            return effect.ToString(string.Empty);
        }
    }
}
