/*
 * A tech that grants an effect to one job kind. The constructor reads the target job and looks up
 * the effect by the row's value. Valid checks whether a given job matches.
 */
using UnityEngine;

public class JobEffectTech : Tech {
    public Job.Kind jobKind;
    public Effect effect;

    public JobEffectTech(Google2u.TechDBRow r):base(r){
        jobKind = (Job.Kind)r._targetJob;
        effect = SingletonMonoBehaviour<DB>.Instance.FindEffect(r._value);
    }

    public bool Valid(Job.Kind k){
        return jobKind == k;
    }

    /// <summary>
    /// The title comes from the effect's own text and the description names the job. Other formats
    /// give a debug summary with the effect id.
    /// </summary>
    public override string ToString(string format){
        if(format == "t"){
            return effect.ToString(string.Empty);
        }else if(format == "d"){
            return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("JOB") + Job.ToStringKind(jobKind);
        }else{
            return "ID:" + id + " P:" + unlockPoint + "\nJobEffectTech\nJob:" + jobKind + " EffectId" + effect.id;
        }
    }
}
