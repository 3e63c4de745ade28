/*
 * Looks up localized text by id from a child LocalizeDB, choosing Japanese or English by the
 * game's language.
 */
using Google2u;
using UniRx;
using UnityEngine.UI;
using UnityEngine;

public class LocalizeMgr : SingletonMonoBehaviour<LocalizeMgr> {
	LocalizeDB localizeDB;

	protected override void Init() {
		base.Init();
		localizeDB = GetComponentInChildren<LocalizeDB>();
	}

	public bool IsJP {
		get {
			return GameMgr.Instance.lang == GameMgr.Lang.JP;
		}
	}

	public string Get(string id) {
		LocalizeDBRow row = localizeDB.GetRow(id);
		// Missing ids yield the literal text Not found.
		if (row == null) return "Not found";
		return IsJP ? row._JA : row._EN;
	}
}
