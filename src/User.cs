/*
 * Serializable snapshot of the player's language, held and spent points and furthest cleared
 * place, filled from GameMgr. uid is excluded from serialization.
 */
using System;
using System.Linq;

[Serializable]
public class User {
	[NonSerialized] public string uid;
	public int havePoint;
	public int spentPoint;
	public int finalClearPlaceId;
	public string lang;

	public User() { }

	public void Set() {
		lang = UnityEngine.Application.systemLanguage.ToString();
		havePoint = GameMgr.Instance.point;
		spentPoint = GameMgr.Instance.tech.AllLearnedPoint;
		SetFinalClearPlaceId();
	}

	public bool SetFinalClearPlaceId() {
		// Max throws on an empty list, so at least one place must be cleared. The method returns
		// true only when it raises the stored id, for example from stored 3 to max 5.
		var newer = GameMgr.Instance.clearedPlaceIds.Max();
		if (newer > finalClearPlaceId) {
			finalClearPlaceId = newer;
			return true;
		}
		return false;
	}
}

/// <summary>
///  For Restore Information
/// </summary>
public class RestoreInfo {
	public User user;
	public string error;
}

/// <summary>
///  For Purchase Information
/// </summary>
public class PurchaseInfo {
	public User user;
	public string receipt;
	public int val;
}
