/*
 * Base for techs read from TechDB rows, holding id, prerequisite id, value and point cost. Gen
 * picks the subclass from the row's tech type.
 */
using UnityEngine;


public abstract class Tech {
    public int id;
    public int openId;
    public int value;
    public int unlockPoint;

    protected Tech(Google2u.TechDBRow r){
        id = r._uid;
        openId = r._openUid;
        value =  r._value;
        unlockPoint = r._needPoint;
    }

    /// <summary>
    /// Type 1 builds a JobEffectTech, 2 a PlayerGenTech and 3 a GeneralEffectTech; other types log
    /// an error and return null, so callers must check.
    /// </summary>
    public static Tech Gen(Google2u.TechDBRow r){
        switch(r._techType){
            case 1: return new JobEffectTech(r);
            case 2: return new PlayerGenTech(r);
            case 3: return new GeneralEffectTech(r);
            default: Debug.Log("ERROR:Not found tech:" + r._uid);
                    return null;
        }
    }

    public abstract string ToString(string format);
}
