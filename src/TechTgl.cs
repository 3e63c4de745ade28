/*
 * A tech tree node that resolves its tech by id and tints its image by whether the tech is
 * learned, learnable or locked. Clicks are forwarded to TechCtr. ChangeColor reads the tech's
 * state from GameMgr, so Init should run first to fill tech.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TechTgl : MonoBehaviour, IPointerClickHandler {
    public int id;
    public Image image;
    public Tech tech;

    public void Init(){
        // An already assigned tech is kept and only a missing one is looked up, so repeated calls
        // don't reload it.
        if(tech == null){
                tech = SingletonMonoBehaviour<DB>.Instance.FindTech(id);
        }
    }

    public enum State {
        NotLearned = 1,
        CanLearn = 2,
        Learned = 3
    }

    public static Color DefaultColor {
        get {
            return new Color(1,1,1,1);
        }
    }

    private State state;

    /// <summary>
    /// Learned shows full white, learnable a mid gray at 150/255 and locked a dark gray at 50/255,
    /// all fully opaque.
    /// </summary>
    public Color StateColor {
        get {
            if(state == State.Learned){
                return DefaultColor;
            }else if(state == State.CanLearn){
                return new Color(150f / 255, 150f / 255, 150f / 255, 255f / 255);
            }else{
                return new Color(50f / 255, 50f / 255, 50f / 255, 255f / 255);
            }
        }
    }

    public void ChangeColor(){
        // Learned is checked first, so a tech that also passes CanLearn still shows as learned.
        if(SingletonMonoBehaviour<GameMgr>.Instance.tech.IsLearned(tech)){
            this.state = State.Learned;
        }else if(SingletonMonoBehaviour<GameMgr>.Instance.tech.CanLearn(tech)){
            this.state = State.CanLearn;
        }else{
            this.state = State.NotLearned;
        }

        image.color = StateColor;
    }

    //タップされたらStatustechtglを返す
    void IPointerClickHandler.OnPointerClick (PointerEventData eventData){
        SingletonMonoBehaviour<TechCtr>.Instance.TapTechTgl(this);
    }
}
