/*
 * Holds one dungeon place's settings copied from a PlaceDBRow and derives map parameters from
 * them. Width and Height add a fresh random offset on every read, so two reads can differ.
 * fixedMapDict maps depths to fixed layout ids for GetFixedMapId. ToString gives either the title
 * or a two-line summary of enemy strength and depth.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Place {
	public int id;
	public int openId;
	public string title;
	public int depth;
	public int bgmId;
	public int bgId;
	int widthId, heightId;
	public int cellTextureId;
	int cellDensityId;
	public int treasureNum;
	public int enemyNum;
	public int lightTypeId;
	public int itemLvLow;
	public int itemLvHigh;
	public List<int> enemyLvs;
	public int randomCellPercent;
	public Dictionary<int, int> fixedMapDict = new Dictionary<int, int>();

	public Place(Google2u.PlaceDBRow r) {
		id = r._uid;
		openId = r._openId;
		// The title language is fixed once, at construction.
		if(SingletonMonoBehaviour<LocalizeMgr>.Instance.IsJP) {
			title = r._name;
		}
		else {
			title = r._nameEn;
		}
		enemyLvs = r._enemyLvs;
		depth = r._depth;
		widthId = r._width;
		heightId = r._height;
		itemLvLow = r._treasureLowLv;
		itemLvHigh = r._treasureHighLv;
		bgmId = r._bgm;
		bgId = r._bg;
		cellTextureId = r._cellType;
		cellDensityId = r._cellDensity;
		treasureNum = r._treasureRateId;
		lightTypeId = r._lightType;
		enemyNum = r._enemyDensity;

		try {
			// The i-th depth is paired with the i-th id. A shorter depth list or a repeated depth
			// throws; the error is logged, pairs already added are kept, and the rest are skipped.
			for (int i = 0; i < r._fixedMapIds.Count; i++)
			{
				fixedMapDict.Add(r._fixedMapDepths[i], r._fixedMapIds[i]);
			}
		}
		catch {
			Debug.Log("ERROR index out");
		}
	}

	public int Width{
		get {
			// The integer Random.Range excludes its upper bound, so a widthId of 3 yields 8, 9 or
			// 10.
			return 5 + widthId + Random.Range (0, 3);
		}
	}
	public int Height{
		get {
			return 5 + heightId + Random.Range (0, 3);
		}
	}
	public float CellDensity{
		get {
			// A cellDensityId of 3 gives 0.7.
			return 1.0f - cellDensityId / 10.0f;
		}
	}
	public int LightBlight{
		get {
			// Light types 0, 1 and 2 give ranges of 100, 20 and 10; any other value gives 2.
			if(lightTypeId == 0) return 100;
			if(lightTypeId == 1) return 20;
			if(lightTypeId == 2) return 10;
			return 2;
		}
	}

	public bool IsLastFloor(int depth) {
		return depth > this.depth;
	}

	public int GetFixedMapId(int currentDepth) {
		// 固定マップ指定されているか？
		if(fixedMapDict.ContainsKey(currentDepth)) {
			return fixedMapDict[currentDepth];
		}
		return -1;
	}

	public string ToString(string format) {
		if(format == "t") {
			return title;
		}

		if(format == "d") {
			// 最初に定義された方だけ現れる
			int enId = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv(enemyLvs, false, false).FirstOrDefault();
			if(enId == 0) return string.Empty;
			var enRow = SingletonMonoBehaviour<DB>.Instance.FindEnemy(enId);

			// 強さの計算
			int strength = SingletonMonoBehaviour<GameMgr>.Instance.Strength(enRow._hp, enRow._atk, enRow._def);

			return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("PLACEP") + " " + strength + "\n" + SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("PLACED") + " " + depth;
		}
		return title;
	}
}
