/*
 * Scales a button up on press with the button sound, and back to normal on release or when the
 * pointer leaves. Exec plays a separate shake on demand.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BtnActAnim : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler {
    private float pressedSize = 1.5f;
    private float duration = 0.05f;

    //タップした時
    public void OnPointerDown(PointerEventData eventData){
        // InExpo easing makes the 0.05 s grow start slow and finish fast.
        transform.DOScale(Vector3.one * pressedSize, duration).SetEase(Ease.InExpo);
        SingletonMonoBehaviour<SoundMgr>.Instance.PlayButtonSE();
    }

    //タップを話したとき
    public void OnPointerUp(PointerEventData eventData){
        transform.DOScale(Vector3.one, duration);
    }

    // Draggしたとき
    public void OnPointerExit(PointerEventData eventData){
        transform.DOScale(Vector3.one, duration);
    }

    public void Exec(){
        // Shakes the scale for 0.5 s with strength 3, 30 vibrations and randomness 90, fading the
        // shake out toward its end.
        transform.DOShakeScale(0.5f, 3, 30, 90f, true);
    }
}
