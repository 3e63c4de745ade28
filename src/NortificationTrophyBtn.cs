/*
 * A trophy notification that shows an enemy name and point text, then destroys itself after a
 * delay that starts in Start.
 */
using UnityEngine;
using TMPro;

 public class NortificationTrophyBtn : MonoBehaviour {
    public TextMeshProUGUI enemyName;
    public TextMeshProUGUI point;

    // 3秒後に自壊
    public void Init(string ename, string point){
        enemyName.text = ename;
        this.point.text = point;
    }

    void Start () {
        // The delay begins when Start runs, regardless of when Init was called.
        StartCoroutine(Enhancer.DelayMethod(this, 3, () => {
            Harakiri();
        }));
    }

    public void Harakiri(){
        Destroy(this.gameObject);
    }
}
