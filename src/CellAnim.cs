/*
 * Enlarges a grid cell to 1.5x while it is pressed and returns it to normal on release or pointer
 * exit. It uses a slower 0.2 s tween and plays no sound, unlike the button animations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

// マスのひょうじ
public class CellAnim : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler {
    private float pressedSize = 1.5f;
    private float duration = 0.2f;

    //タップした時
    public void OnPointerDown(PointerEventData eventData){
        transform.DOScale(Vector3.one * pressedSize, duration).SetEase(Ease.InExpo);
    }

    //タップを話したとき
    public void OnPointerUp(PointerEventData eventData){
        transform.DOScale(Vector3.one, duration);
    }

    // Draggしたとき
    public void OnPointerExit(PointerEventData eventData){
        transform.DOScale(Vector3.one, duration);
    }
}
