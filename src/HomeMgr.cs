/*
 * Sets up the home screen on Start. It shows the debug panel, restores normal time scale and shows
 * the banner ad. Past the last day it jumps to the Score scene. It wires the menu toggles and
 * picks the last-day sky and music. Each toggle opens the panel at the same index in menuPanels,
 * hiding the previous one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

public class HomeMgr : SingletonMonoBehaviour<HomeMgr> {
	[SerializeField] public List<Toggle> menuTgls;
	[SerializeField] public List<GameObject> menuPanels;
	private GameObject selectedPanel;
	[SerializeField] public Material lastSkybox;
	[SerializeField] public Skybox lastSky;
	[SerializeField] public GameObject debugPanel;

	private void Start() {
		// DebugMode
		if (GameMgr.Instance.debugMode) {
			debugPanel.SetActive(true);
		}

		Time.timeScale = 1;

		// Ad
		AdMgr.Instance.ShowBanner();

		// Retire
		if (GameMgr.Instance.OverLastDay) {
			SceneManager.LoadScene("Score");
		}
		// active panel
		GameObject panel = menuPanels.FirstOrDefault(z => z.activeInHierarchy);
		if (panel == null) {
			menuTgls[0].isOn = true;
		} else {
			selectedPanel = panel;
		}
		int i = 0;
		foreach (var tgl in menuTgls) {
			int index = i;
			// UniRx emits the toggle's current value on subscribe, so a toggle already on opens
			// its panel at once. The index is copied so each closure keeps its own slot.
			tgl.OnValueChangedAsObservable().Where(x => x).Subscribe(_ => ChangePanel(menuPanels[index]));
			i++;
		}
		if (GameMgr.Instance.IsLastDay) {
			lastSky.material = lastSkybox;
			SoundMgr.Instance.PlayBGM(SoundMgr.BGM.LAST);
		} else {
			SoundMgr.Instance.PlayBGM(SoundMgr.BGM.STAY);
		}
	}

	void ChangePanel(GameObject target) {
		if (selectedPanel != null) selectedPanel.SetActive(false);
		target.SetActive(true);
		selectedPanel = target;
	}

	public void ForceRetire() {
		Initiate.Fade("Score", Color.black, MagicNum.FADETIME);
	}
}
