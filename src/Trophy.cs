/*
 * A trophy read from a TrophyDB row, tied to an enemy and a job kind with a point value; owned
 * starts false.
 */
using UnityEngine;

public class Trophy {
    public enum Kind{
        Point = 1,
        ActOrb = 2
    }

    public int id;
    public int enemyId;
    public Job.Kind jobKind;
    public int value;
    public bool owned;

    public Trophy(Google2u.TrophyDBRow r) {
        id = r._uid;
        enemyId =r._enemyId;
        jobKind = (Job.Kind)r._jobKind;
        value = r._value;
    }

    /// <summary>
    /// The format argument is ignored; the text is the enemy's name with the point value on a
    /// second line.
    /// </summary>
    public string ToString(string f){
        var enemy = SingletonMonoBehaviour<DB>.Instance.FindEnemy(enemyId);
        return enemy._name + "\nPoint: " + value;
    }
}
