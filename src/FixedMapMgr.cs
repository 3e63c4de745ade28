/*
 * Builds a dungeon Map from one of the serialized CSV text assets, picked by id. Each cell's
 * integer code makes it empty or a walkable node, and may also mark it as the start, the goal, a
 * treasure or an enemy. Enemy ids come from DB lists filtered by the place's enemy levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixedMapMgr : MonoBehaviour {
	[SerializeField] public List<TextAsset> csvs;

	public Map GenById(int id, Place place) {
		// Ids are 1-based, so id 1 reads csvs[0].
		int i = id - 1;
		Vector2 start = new Vector2();
		Vector2 goal = new Vector2();
		List<EnemyPosition> enemyPositions = new List<EnemyPosition>();
		List<TreasurePosition> treasurePositions = new List<TreasurePosition>();
		List<int> enemyIds = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv(place.enemyLvs, false, false);
		List<int> eliteIds = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv(place.enemyLvs, true, false);
		// One boss id is drawn per map, so every code-4 cell gets the same boss.
		int bossId = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv(place.enemyLvs, false, true).PickRandom();

		string[] lines = csvs[i].text.TrimEnd('\n').Split('\n');
		// The column count comes from the first row, and positions are stored as Vector2(row,
		// column).
		int[,] cells = new int[lines.Length, lines[0].Split(',').Length];
		for (int y = 0; y < lines.Length; y++) {
			string[] values = lines[y].Split(',');

			for (int x = 0; x < values.Length; x++) {
				int target = int.Parse(values[x]);
				if (target >= 0) {
					if (target == 1000) {
						start = new Vector2(y, x);
					} else if (target == 1001) {
						goal = new Vector2(y, x);
					} else if (target == 1002) {
						treasurePositions.Add(new TreasurePosition(new Vector2(y, x), false));
					} else if (target == 2) {
						enemyPositions.Add(new EnemyPosition(new Vector2(y, x), enemyIds.PickRandom(), 0));
					} else if (target == 3) {
						enemyPositions.Add(new EnemyPosition(new Vector2(y, x), eliteIds.PickRandom(), 0));
					} else if (target == 4) {
						enemyPositions.Add(new EnemyPosition(new Vector2(y, x), bossId, 0));
					} else if (target >= 4) {
						enemyPositions.Add(new EnemyPosition(new Vector2(y, x), target, 0));
					}
					cells[y, x] = Map.NODE;
				}
				else {
					cells[y, x] = Map.EMPTY;
				}
			}
		}

		return new Map(cells, start, goal, enemyPositions, treasurePositions);
	}
}
