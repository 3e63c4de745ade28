/*
 * Drives the place-selection map screen. Start fills in the remaining days, swaps in the last-day
 * map, wires the place toggles and shows the place effect. Selecting a toggle stores currentPlace
 * and fills its texts. The reroll button pays points for a new place effect, and the go button
 * hands currentPlace to GameMgr and fades to the dungeon.
 */
using System;
using TMPro;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class MapCtr : SingletonMonoBehaviour<MapCtr> {
	[SerializeField] public List<PlaceTgl> placeTgls;
	[SerializeField] public TextMeshProUGUI placeName;
	[SerializeField] public TextMeshProUGUI description;
	[SerializeField] public TextMeshProUGUI remainDay;
	[SerializeField] public TextMeshProUGUI placeEffects;
	[SerializeField] public GameObject normalMap;
	[SerializeField] public GameObject lastDayMap;
	[SerializeField] public GameObject rerollBtn;

	Place currentPlace;

	[SerializeField] public GameObject cMBtn;

	void Start() {
		remainDay.text = GameMgr.Instance.RemainDay.ToString();
		if (GameMgr.Instance.IsLastDay) {
			normalMap.SetActive(false);
			lastDayMap.SetActive(true);
		}
		ShowPlaceTgls();
		ShowPlaceEffect();
	}

		/// <summary>
		/// Starting at 120 makes the first ad check run on the second frame, and after that it runs
		/// every 121 frames.
		/// </summary>
		int updateFrame = 120;
	private void Update() {
		if (updateFrame > 120) {
			if (AdMgr.Instance.CanShowCM()) {
				// The button is only shown here, and it is hidden again when the ad confirmation
				// is accepted.
				cMBtn.SetActive(true);
			}
			updateFrame = 0;
		}
		updateFrame++;
	}

	public void TapCMBtn() {
		var confirm = NortificationMgr.Instance.Confirm(LocalizeMgr.Instance.Get("CM"));
		confirm.ok.onClick.AddListener(() => {
			cMBtn.SetActive(false);
			AdMgr.Instance.TapCMButton();
		});
	}

	/// <summary>
	/// ShowPlaceEffect
	/// </summary>
	public void ShowPlaceEffect() {
		if (GameMgr.Instance.HasPlaceEffect) {
			placeEffects.text = GameMgr.Instance.ToStringPlaceEffect();
			rerollBtn.SetActive(true);
		} else {
			placeEffects.text = string.Empty;
			rerollBtn.SetActive(false);
		}
	}

	/// <summary>
	/// ShowPlaceTgls
	/// </summary>
	public void ShowPlaceTgls() {
		placeTgls.ForEach(z => {
			z.Init();
			// This also fires for a toggle that is already on, since UniRx emits the current value
			// first.
			z.GetComponent<Toggle>().OnValueChangedAsObservable().Where(x => x).Subscribe(_ => {
				TapPlaceTgl(z.place);
			});
		});
		var firstActiveTgl = placeTgls.Where(z => z.isActiveAndEnabled).FirstOrDefault();
		if (firstActiveTgl != null) {
			firstActiveTgl.GetComponent<Toggle>().isOn = true;
		}
	}

	/// <summary>
	/// Toggle event
	/// </summary>
	public void TapPlaceTgl(Place place) {
		currentPlace = place;
		placeName.text = place.ToString("t");
		if (place.id < 100) {
			description.text = place.ToString("d");
		} else {
			description.text = string.Empty;
		}
	}

	public void TapRerollBtn() {
		int count = GameMgr.Instance.rerollCount;
		// With count 3 the price is 3 * MagicNum.REROLLPRICEMULTI, and with count 0 it is 0.
		int price = count * MagicNum.REROLLPRICEMULTI;
		string message = LocalizeMgr.Instance.Get("REROLLCOUNT") + " " + count + "\n"
		             + LocalizeMgr.Instance.Get("POINT2") + " " + price + "\n"
		             + LocalizeMgr.Instance.Get("POINT1") + " " + GameMgr.Instance.point;
		var confirm = NortificationMgr.Instance.Confirm(message);
		confirm.ok.onClick.AddListener(()=> {

			// The dialog has already closed through Confirm's own listener, so a failed payment
			// just ends here.
			if (!GameMgr.Instance.SpentPoint(price)) {
				return;
			}
			SaveMgr.Instance.SavePoint();
				GameMgr.Instance.Reroll();
			ShowPlaceEffect();
		});
	}

	/// <summary>
	/// Button event
	/// </summary>
	public void TapGoBtn() {
		if (currentPlace != null) {
			if(GameMgr.Instance.im.IsOverweightActOrbs) {
				NortificationMgr.Instance.Nortify(LocalizeMgr.Instance.Get("OVERWEIGHT"));
				return;
			}
			// The saved dungeon is deleted before the new place is set and the scene fades.
			SaveMgr.Instance.DeleteDungeon();
			GameMgr.Instance.selectedPlace = currentPlace;
			Initiate.Fade(MagicNum.SceneDungeon, Color.black, MagicNum.FADETIME);
		}
	}

}
