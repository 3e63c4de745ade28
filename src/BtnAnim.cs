/*
 * Gives a UI button press feedback. Pressing scales it to 1.5x over 0.05 s and plays the button
 * sound. Releasing or moving the pointer off tweens it back to scale 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

//ボタンアニメーション
public class BtnAnim : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler {
    private float pressedSize = 1.5f;
    private float duration = 0.05f;

    //タップした時
    public void OnPointerDown(PointerEventData eventData){
        transform.DOScale(Vector3.one * pressedSize, duration).SetEase(Ease.InExpo);
        SingletonMonoBehaviour<SoundMgr>.Instance.PlayButtonSE();
    }

    //タップを話したとき
    public void OnPointerUp(PointerEventData eventData){
        transform.DOScale(Vector3.one, duration);
    }

    // Draggしたとき
    public void OnPointerExit(PointerEventData eventData){
        // Release and exit both tween to scale 1, so leaving while pressed also restores the size.
        transform.DOScale(Vector3.one, duration);
    }
}
