using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the game state that lasts across scenes (points, days, clears, hero, inventory, techs,
/// trophies) and loads it from the save when the game starts.
/// </summary>
public class GameMgr : SingletonMonoBehaviour<GameMgr> {
	public enum Lang { JP, EN }

	/// <summary>
	/// Days of a run before the AddDay techs.
	/// </summary>
	public const int BASEDAY = 10;

	public bool debugMode;
	public float gameSpeed = 1;
	public Lang lang;
	public int point;
	public int day;
	public int rerollCount;
	public int defeatEnemy;
	public int defeatMaxPointBoss;
	public HashSet<int> clearedPlaceIds;
	public HashSet<int> clearedPlaceTmpIds;
	public List<Effect> placeEffects;
	public Place selectedPlace;
	public PlayerCore core;
	public InventoryMgr im;
	public TechMgr tech;
	public TrophyMgr trophy;
	public IAPMgr iap;
	string loadError;

	protected override void Init() {
		base.Init();
		DontDestroyOnLoad(gameObject);
		im = gameObject.AddComponent<InventoryMgr>();
		iap = new IAPMgr();
		try {
			LoadSave();
		}
		catch (Exception e) {
			// The save cannot be read: start over from the backup of points and trophies.
			loadError = e.ToString();
			ES2.Delete("sv");
			LoadSave();
			point = Load(SaveMgr.POINT2, 0);
			trophy = new TrophyMgr(Load(SaveMgr.TROPHY2, new List<int>()));
			SaveMgr.Instance.SavePoint();
			SaveMgr.Instance.SaveTrophies();
		}
	}

	void Start() {
		FirebaseMgr.Instance.FirstBanCheck();
		if (loadError != null) StartCoroutine(SendLoadError());
	}

	IEnumerator SendLoadError() {
		while (FirebaseMgr.Instance.user == null) yield return null;
		FirebaseMgr.Instance.SendStacktraceFromBackup(loadError);
	}

	static T Load<T>(string key, T def) {
		return ES2.Exists(key) ? ES2.Load<T>(key) : def;
	}

	void LoadSave() {
		lang = (Lang)Load(SaveMgr.LANG, (int)(Application.systemLanguage == SystemLanguage.Japanese ? Lang.JP : Lang.EN));
		var vol = Load(SaveMgr.VOLUME, new List<float> { 1f, 1f });
		SoundMgr.Instance.InitVolume(vol[0], vol[1]);
		AdMgr.Instance.lastShowCM = Load(SaveMgr.CM, DateTime.MinValue);
		point = Load(SaveMgr.POINT, 0);
		day = Load(SaveMgr.DAY, 1);
		clearedPlaceIds = Load(SaveMgr.CLEAR, new HashSet<int> { 0 });
		clearedPlaceTmpIds = Load(SaveMgr.CLEARTMP, new HashSet<int>());
		placeEffects = Load(SaveMgr.PLACEEFFECT, new List<int>()).Select(z => DB.Instance.FindEffect(z)).ToList();
		defeatEnemy = Load(SaveMgr.DEFEATNUM, 0);
		defeatMaxPointBoss = Load(SaveMgr.DEFEATMAXPOINT, 0);
		rerollCount = Load(SaveMgr.REROLL, 1);
		tech = new TechMgr(Load(SaveMgr.TECH, new List<int> { 1 }));
		trophy = new TrophyMgr(Load(SaveMgr.TROPHY, new List<int>()));
		if (ES2.Exists(SaveMgr.JOBID)) {
			var job = new Job(DB.Instance.FindJob(ES2.Load<int>(SaveMgr.JOBID)));
			job.lvStatusMgr.AddExp(Load(SaveMgr.EXP, 0));
			core = new PlayerCore(job, Load(SaveMgr.AVATORID, 0), Load(SaveMgr.TALENTS, new List<Talent>()));
		} else {
			// A first launch goes straight to the dungeon with this hero.
			core = new PlayerCore(new Job(DB.Instance.FindJob(1)), 0, new List<Talent>());
			selectedPlace = DB.Instance.FindPlace(1);
		}
		im.equips = new List<Equippable>();
		im.Add(Load(SaveMgr.EQUIP, new List<Equipment>()));
		im.Add(Load(SaveMgr.EQUIPACT, new List<ActOrb>()));
		foreach (var e in im.equips.Where(z => z.equippedSlot > 0)) {
			core.Equip(e, e.equippedSlot);
		}
	}

	public void AddPoint(int p) {
		point += p;
	}

	/// <summary>
	/// Nothing is spent when the points are short. A negative price adds points.
	/// </summary>
	public bool SpentPoint(int price) {
		if (point < price) return false;
		point -= price;
		return true;
	}

	public bool ClearPlace(int id) {
		return clearedPlaceIds.Add(id);
	}

	public bool ClearTmpPlace(int id) {
		return clearedPlaceTmpIds.Add(id);
	}

	public void RenewMaxPoint(int score) {
		if (score <= defeatMaxPointBoss) return;
		defeatMaxPointBoss = score;
		SaveMgr.Instance.SaveDefeatMaxPointBoss();
	}

	public int TotalDungeonEffectByKind(Effect.Kind kind) {
		return placeEffects.Where(z => z.kind == kind).Sum(z => z.val);
	}

	public bool HasPlaceEffect { get { return placeEffects.Count > 0; } }

	public string ToStringPlaceEffect() {
		return string.Join("\n", placeEffects.Select(z => z.ToString(string.Empty)));
	}

	/// <summary>
	/// Exp bonus in percent: the danger of today's place effects summed.
	/// </summary>
	public int ExpModByTotalDanger() {
		return placeEffects.Sum(z => z.danger);
	}

	/// <summary>
	/// Power figure of a place's enemy. Example: HP 100, ATK 20, DEF 10 gives 10 + 20 + 10 = 40.
	/// </summary>
	public int Strength(int hp, int atk, int def) {
		return hp / 10 + atk + def;
	}

	/// <summary>
	/// The first talent works from the start; each later one needs 10 more levels.
	/// </summary>
	public List<Talent> GenTalents(int maxRank) {
		var talents = new List<Talent>();
		for (int i = 0; i < tech.TalentNum; i++) {
			var t = DB.Instance.FindRandomTalent(maxRank);
			t.requireLv = i * 10;
			talents.Add(t);
		}
		return talents;
	}

	// Day ---------------------------------------
	public int LastDay { get { return BASEDAY + tech.AddDay; } }
	public int RemainDay { get { return LastDay - day; } }
	public bool IsLastDay { get { return day == LastDay; } }
	public bool OverLastDay { get { return day > LastDay; } }

	public void SpentDay() {
		day++;
		ChangePlaceEffect(day);
	}

	public void GoLastDay() {
		day = LastDay;
		ChangePlaceEffect(day);
	}

	public void ResetDay() {
		day = 1;
		rerollCount = 1;
		SaveMgr.Instance.SaveReroll();
		ChangePlaceEffect(day);
	}

	/// <summary>
	/// Rolls the day's place effects: none on day 1, one more on each later day.
	/// </summary>
	public void ChangePlaceEffect(int d) {
		placeEffects = new List<Effect>();
		for (int i = 1; i < d; i++) {
			placeEffects.Add(DB.Instance.FindRandomPlaceEffect());
		}
		SaveMgr.Instance.SavePlaceEffects();
	}

	public void Reroll() {
		rerollCount++;
		SaveMgr.Instance.SaveReroll();
		ChangePlaceEffect(day);
	}
}
