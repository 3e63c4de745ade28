/*
 * Sends a pointer click on this object to DungeonMgr.TapCell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Goal : MonoBehaviour, IPointerClickHandler {
	#region IPointerClickHandler

	void IPointerClickHandler.OnPointerClick (PointerEventData eventData){
		SingletonMonoBehaviour<DungeonMgr>.Instance.TapCell (gameObject);
	}
	#endregion
}
