/*
 * Turns a place's settings into a floor layout, then fills the Unity scene with objects for that
 * layout. GenMap uses a fixed layout when the place assigns one to the current depth; otherwise it
 * carves a random grid, adds extra random cells and places objects on it. AddObjectsByMap clears
 * the previous floor and spawns cells, player, enemies, treasures and goal from the Map, handing
 * the cells' ANode components to aNodeMgr. The aNodes, enemies and treasures lists plus goal
 * record what RemoveObjects destroys; RemoveObjects leaves the player alone, and only RemovePlayer
 * destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapGenerator : MonoBehaviour {
	public FixedMapMgr fixedMapMgr;
	public GameObject cellParent;
	public GameObject treasurePrefab;
	public GameObject treasureRarePrefab;
	public GameObject objectParent;
	public GameObject goalPrefab;
	public GameObject playerLight;
	public List<GameObject> enemyPrefabs;
	public GameObject eliteAura;
	public List<GameObject> bgType;
	public Color goalColor;
	public List<GameObject> cellPrefabs;
	public FollowCamera followCamera;
	public ANodeMgr aNodeMgr;

	List<ANode> aNodes;
	[HideInInspector] GameObject player;
	[HideInInspector] GameObject goal;
	[HideInInspector] List<GameObject> enemies;
	[HideInInspector] List<GameObject> treasures;
	public FixedMapGenerator fixedMapGenerator = new FixedMapGenerator();

	public PlayerUnit GetPlayer {
		get {
			return player.GetComponent<PlayerUnit>();
		}
	}

	// Void --------------------------------------
	public Map GenMap(DungeonData d) {
		var p = d.place;
		// GetFixedMapId returns -1 when no fixed layout is set for this depth, and that value
		// selects the random generator.
		int fixedMapId = p.GetFixedMapId(d.depth.Value);

		Map map;
		if(fixedMapId == -1) {
			map = GenRandomMap(p);
		} else {
			map = fixedMapMgr.GenById(fixedMapId, p);
		}
		return map;
	}

	public void AddObjectsByMap(DungeonData d) {
		var map = d.map;
		// This must run first, because it also creates the new lists that GenCells, GenEnemies and
		// GenTreasures append to.
		RemoveObjects();
		GenCells(map, GetCells(d.place));
		GenPlayer(map);
		// The player is left inactive; nothing in this method reactivates it.
		player.SetActive(false);
		GenEnemies(map, d.depth.Value, SingletonMonoBehaviour<GameMgr>.Instance.placeEffects.ToList());
		GenTreasures(map);
		GenGoal(map);

		// The goal is recoloured when the next depth would pass the place's depth; for example,
		// with a place depth of 5, being at depth 5 makes IsLastFloor(6) true. This check reads
		// DungeonMgr's dungeon rather than d.
		if(SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.place.IsLastFloor(SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.depth.Value + 1)) {
			var main = goal.GetComponent<ParticleSystem>().main;
			main.startColor = goalColor;
		}

		// Light
		player.GetComponent<Movable>().SetLightRange(d.place.LightBlight);

		// An out-of-range bgId throws, and the catch then falls back to the first background.
		try {
			bgType[d.place.bgId].SetActive(true);
		} catch {
			print("not found bg:" + d.place.bgId);
			bgType[0].SetActive(true);
		}
	}

	public void AddPlayerByMap(Map map) {
	}

	// Map --------------------------------------
	Map GenRandomMap(Place place) {
		int mapW = place.Width;
		int mapH = place.Height;

		// Width and Height are random on each read, so every random map gets a fresh size.
		int[,] cells = new AnahoriMethod().GetCells(mapW, mapH, 2, 2);
		Map map = new Map(cells);

		map.AddRandomCells(place.CellDensity);

		map.GenRandomObjects(place);

		return map;
	}

	public void RemovePlayer() {
		if(player != null) Destroy(player);
	}

	public void RemoveObjects() {
		// Each ANode sits on a spawned cell, so destroying its gameObject removes the whole cell.
		if(aNodes != null) aNodes.ForEach((ANode c) => Destroy(c.gameObject));
		if(goal != null) Destroy(goal);
		if(enemies != null) enemies.ForEach((GameObject e) => Destroy(e));
		if(treasures != null) treasures.ForEach((GameObject e) => Destroy(e));

		aNodes = new List<ANode>();
		enemies = new List<GameObject>();
		treasures = new List<GameObject>();
	}

	// --------------------------------------
	void GenCells(Map map, List<GameObject> floorCellPrefabs) {
		foreach(Vector2 c in map.GetCells()) {
			// Each cell picks at random among the variants GetCells returned for this place.
			GameObject cell = Instantiate(floorCellPrefabs.PickRandom());

			cell.transform.SetParent(cellParent.transform);
			// Map x becomes world x and map y becomes world z, with floor cells at height 0.
			cell.transform.position = new Vector3(c.x, 0.0f, c.y);

			aNodes.Add(cell.GetComponent<ANode>());
		}
		// aNodeMgr is initialised only once, after every cell has been spawned and recorded.
		aNodeMgr.Init(aNodes);
	}

	void GenPlayer(Map map) {
		PlayerCore core = SingletonMonoBehaviour<GameMgr>.Instance.core;

		player = Instantiate(SingletonMonoBehaviour<ImageMgr>.Instance.FindPlayer(core.avatorId));
		player.transform.position = new Vector3(map.playerPosition.x, 0.5f, map.playerPosition.y);

		GameObject light = Instantiate(playerLight);
		light.transform.SetParent(player.transform, false);
		Vector3 lightPosition = new Vector3(0.0f, 0.5f, 0.3f);
		light.transform.localPosition = lightPosition;

		int currentHp = SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.currentHp;
		int currentSp = SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.currentSp;
		// HP and SP carry over from the dungeon state instead of being reset.
		player.GetComponent<PlayerUnit>().Init(core, currentHp, currentSp);
		followCamera.target = player.transform;
	}

	void GenEnemies(Map map, int depth, List<Effect> effects) {
		foreach(EnemyPosition pos in map.enemyPositions) {
			var enemyRow = SingletonMonoBehaviour<DB>.Instance.FindEnemy(pos.enemyId);
			GameObject enemy = Instantiate(GetEnemyPrefab(enemyRow._image));

			enemy.GetComponent<EnemyUnit>().Init(pos, enemyRow, depth, effects);

			enemy.transform.SetParent(objectParent.transform);
			// The prefab keeps its own height; only x and z come from the map.
			enemy.transform.position = new Vector3(pos.position.x, enemy.transform.position.y, pos.position.y);
			enemies.Add(enemy);
			
			// Enemy ids 201 to 299 get an elite aura as a child; for example, 250 gets one, while
			// 200 and 300 do not.
			if(pos.enemyId > 200 && 300 > pos.enemyId) {
				var eliteHalo = Instantiate(eliteAura);
				eliteHalo.transform.SetParent(enemy.transform, false);
			}

		}
	}

	GameObject GetEnemyPrefab(int id) {
		// Image ids are 1-based, so image 1 uses the first prefab.
		return enemyPrefabs[id - 1];
	}

	void GenTreasures(Map map) {
		foreach(TreasurePosition pos in map.treasurePositions) {
			GameObject treasure;
			if(pos.isRare) {
				treasure = Instantiate(treasureRarePrefab);
			} else {
				treasure = Instantiate(treasurePrefab);
			}
			treasure.GetComponent<TreasureObject>().Init(pos);
			treasure.transform.SetParent(objectParent.transform);
			treasure.transform.position = new Vector3(pos.position.x, 0.5f, pos.position.y);
			treasures.Add(treasure);
		}
	}

	void GenGoal(Map map) {
		GameObject g = Instantiate(goalPrefab);

		g.transform.SetParent(objectParent.transform);
		g.transform.position = new Vector3(map.goalPosition.x, 1.0f, map.goalPosition.y);

		goal = g;
	}

	List<GameObject> GetCells(Place p) {
		var variants = new List<GameObject>();
		try {
			// Texture ids 1 and 2 give two random variants each, ids 3 to 10 give one each, and
			// any other id falls back to the first prefab. The catch covers an index past the end
			// of cellPrefabs.
			switch(p.cellTextureId) {
				case 1:
					variants.Add(cellPrefabs[0]);
					variants.Add(cellPrefabs[1]);
					break;
				case 2:
					variants.Add(cellPrefabs[2]);
					variants.Add(cellPrefabs[3]);
					break;
				case 3:
					variants.Add(cellPrefabs[4]);
					break;
				case 4:
					variants.Add(cellPrefabs[5]);
					break;
				case 5:
					variants.Add(cellPrefabs[6]);
					break;
				case 6:
					variants.Add(cellPrefabs[7]);
					break;
				case 7:
					variants.Add(cellPrefabs[8]);
					break;
				case 8:
					variants.Add(cellPrefabs[9]);
					break;
				case 9:
					variants.Add(cellPrefabs[10]);
					break;
				case 10:
					variants.Add(cellPrefabs[11]);
					break;
				default:
					variants.Add(cellPrefabs[0]);
					print("Not found cell");
					break;
			}
		} catch {
			variants.Add(cellPrefabs[0]);
			print("Catch: Not found cell");
		}

		return variants;
	}
}
