using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tech tree screen: colours each tech by its state and sells the learnable ones for points.
/// </summary>
public class TechCtr : SingletonMonoBehaviour<TechCtr> {
	public List<TechTgl> techTgls;

	void Start() {
		techTgls.ForEach(z => z.Init());
		ChangeColors();
	}

	void ChangeColors() {
		techTgls.ForEach(z => z.ChangeColor());
	}

	public void TapTechTgl(TechTgl tgl) {
		var gm = GameMgr.Instance;
		var t = tgl.tech;
		if (gm.tech.IsLearned(t)) {
			NortificationMgr.Instance.Nortify(LocalizeMgr.Instance.Get("TECHLEARNED"));
			return;
		}
		if (!gm.tech.CanLearn(t)) {
			NortificationMgr.Instance.Nortify(LocalizeMgr.Instance.Get("TECHLOCKED"));
			return;
		}
		var con = NortificationMgr.Instance.Confirm(t.ToString("t") + "\n" + t.ToString("d") + "\n"
			+ LocalizeMgr.Instance.Get("POINT2") + " " + t.unlockPoint + "\n"
			+ LocalizeMgr.Instance.Get("POINT1") + " " + gm.point);
		con.ok.onClick.AddListener(() => {
			// Too few points: nothing is spent or learned.
			if (!gm.SpentPoint(t.unlockPoint)) return;
			gm.tech.Add(t);
			SaveMgr.Instance.SaveTechIds();
			SaveMgr.Instance.SavePoint();
			ChangeColors();
		});
	}
}
