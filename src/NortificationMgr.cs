/*
 * Shows short-lived notifications and trophy popups, plus one shared confirmation dialog. Popups
 * are spawned from prefabs under their parent and close on click or after five seconds. The dialog
 * is reused for every confirmation.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class NortificationMgr : SingletonMonoBehaviour<NortificationMgr> {
	[SerializeField] GameObject nortificationPrefab;
	[SerializeField] GameObject nortificationParent;
	[SerializeField] GameObject trophyPrefab;
	[SerializeField] GameObject trophyParent;
	[SerializeField] Confirm confirm;

	public void Nortify(string content) {
		var norti = Instantiate<GameObject>(nortificationPrefab);
		norti.transform.SetParent(nortificationParent.transform, false);
		norti.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = content;
		norti.GetComponent<UnityEngine.UI.Button>().OnClickAsObservable()
			.Subscribe(z => Destroy(norti))
			.AddTo(norti);
		// AddTo ties both subscriptions to the popup's lifetime, so the timer is dropped if a
		// click destroyed the popup first.
		Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(z => Destroy(norti)).AddTo(norti);
	}

	/// <summary>
	/// Trophy
	/// </summary>
	public void Trophy(string enemyName, string point) {
		var norti = Instantiate<GameObject>(trophyPrefab);
		norti.transform.SetParent(trophyParent.transform, false);
		norti.GetComponent<NortificationTrophyBtn>().Init(enemyName, point);
		norti.GetComponent<UnityEngine.UI.Button>().OnClickAsObservable()
			.Subscribe(z => Destroy(norti))
			.AddTo(norti);
		Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(z => Destroy(norti)).AddTo(norti);
	}

	/// <summary>
	/// Confirm
	/// </summary>
	public Confirm Confirm(string content) {
		confirm.gameObject.SetActive(true);
		confirm.content.text = content;
		// Clearing the listeners discards any earlier caller's ok action. The hide listener added
		// next runs before the one the caller adds.
		confirm.ok.onClick.RemoveAllListeners();
		confirm.ok.onClick.AddListener(() => {
			confirm.gameObject.SetActive (false);
		});
		return confirm;

	}
}
