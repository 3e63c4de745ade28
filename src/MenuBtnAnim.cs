/*
 * Press feedback for menu buttons that scales an assigned image instead of this object's own
 * transform. The image grows to 1.5x with a sound on press and shrinks back on release or exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MenuBtnAnim : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler {
    /// <summary>
    /// Target of every scale tween here; it must be assigned, since each handler reads it.
    /// </summary>
    public Image btn;
    private float pressedSize = 1.5f;
    private float duration = 0.05f;

    //タップした時
    public void OnPointerDown(PointerEventData eventData){
        btn.transform.DOScale(Vector3.one * pressedSize, duration).SetEase(Ease.InExpo);
        SingletonMonoBehaviour<SoundMgr>.Instance.PlayButtonSE();
    }

    //タップを話したとき
    public void OnPointerUp(PointerEventData eventData){
        btn.transform.DOScale(Vector3.one, duration);

    }

    // Draggしたとき
    public void OnPointerExit(PointerEventData eventData){
        btn.transform.DOScale(Vector3.one, duration);
    }
}
