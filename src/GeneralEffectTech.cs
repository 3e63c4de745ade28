/*
 * A tech whose effect is general rather than bound to a job. It is built from a TechDB row whose
 * kind value is cast to AddDay or OpenNextTech.
 */
using UnityEngine;

public class GeneralEffectTech : Tech {
    public enum Kind {
        AddDay = 1,
        OpenNextTech = 2
    }

    public Kind kind;

    public GeneralEffectTech(Google2u.TechDBRow r):base(r){
        kind = (Kind)r._kind;
    }

    public override string ToString(string format){
        // "t" gives a localized title and "d" an empty description. Any other format gives a debug
        // line with id and unlock cost. Every kind other than AddDay gets the GE2 text.
        if(format == "t"){
            if (kind == Kind.AddDay){
                return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("GE1");
            }else{ //OpenNextTechnology
                return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("GE2");
            }
        }else if(format == "d"){
            return string.Empty;
        }else{
            return "ID:" + id + " P:" + unlockPoint + " \nGeneral EfectTech";
        }
    }
}
