/*
 * Holds a dungeon grid of EMPTY and NODE cells plus player, goal, enemy and treasure positions.
 * GenRandomObjects places objects in a fixed order: player, goal, treasures, then enemies. Each
 * step re-reads GetEmptyCells, so an object never lands on an occupied cell. Goal and treasures
 * prefer dead ends, which are road cells with exactly one road neighbour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Map {  // とにかくMapは何も知らないがデータを持つ

	public const int EMPTY = 0;
	public const int NODE = 1;

	enum ObjectType{
		Player,
		Goal,
		Enemy,
		Treasure,
	}

	public int[,] cells;
	public Vector2 playerPosition;
	public Vector2 goalPosition;
	public List<EnemyPosition> enemyPositions      = new List<EnemyPosition> ();
	public List<TreasurePosition> treasurePositions= new List<TreasurePosition> ();

	public Map(){
	}

	public Map(int[,] mapCells){
		cells = mapCells;
	}

	public Map(Map map){
	}
	public Map(int[,] cells,Vector2 playerPosition, Vector2 goalPosition,List<EnemyPosition> ep, List<TreasurePosition> tp){
		this.cells          = cells;
		this.playerPosition = playerPosition;
		this.goalPosition   = goalPosition;
		this.enemyPositions      = ep;
		this.treasurePositions   = tp;
	}

	/// <summary>
	/// Width is the first array dimension and Height the second, and both need cells to be set.
	/// </summary>
	public int Width
	{
		get { return cells.GetLength(0); }
	}

	public int Height
	{
		get { return cells.GetLength(1); }
	}

	// 入り口が一つ以上あるセル配列を返す  道路数0のセルは消しておく
	public List<Vector2> GetCells(){
		var cellList = new List<Vector2> ();
		for (int i = 0; i < cells.GetLength(0); i++) {
			for (int j = 0; j < cells.GetLength (1); j++) {
				var target = new Vector2 (i, j);
				// A NODE with no NODE on any side is skipped. For example, a NODE at (2,2) whose
				// four neighbours are EMPTY or off the grid is left out.
				if (cells [i, j] == NODE && RoadNum (target) != 0) {
					cellList.Add (target);
				}
			}
		}

		return cellList;
	}

	// プレイヤーのスタート位置と、ゴールの位置とエネミーの位置とトレジャーの位置を除いた位置を返す
	public List<Vector2> GetEmptyCells(){
		var freeCells = new List<Vector2> ();
		freeCells.Add (playerPosition);
		freeCells.Add (goalPosition);
		freeCells.AddRange (enemyPositions.Select (p => p.position));
		freeCells.AddRange (treasurePositions.Select (p => p.position));

		var cellList = GetCells ();
		// Remove drops the first exact Vector2 match. GetCells lists each coordinate once, so one
		// removal per occupied position is enough.
		freeCells.ForEach (p => {
			cellList.Remove (p);
		});

		return cellList;
	}

		
	// スタート位置、プレイヤーの位置を生成
	public void GenRandomObjects(Place place){
		// エリートの数、エネミーの数加算
		int additionalEliteEffectVal   = SingletonMonoBehaviour<GameMgr>.Instance.TotalDungeonEffectByKind (Effect.Kind.ElitePercentAdd);
		// The elite and rare-treasure effects are percentages, divided by 100 below. The enemy and
		// treasure effects are added as counts.
		int additionalEnemyEffectVal   = SingletonMonoBehaviour<GameMgr>.Instance.TotalDungeonEffectByKind(Effect.Kind.EnemyNumAdd);

		// トレジャーの数加算
		int additionalTreasureEffectVal     = SingletonMonoBehaviour<GameMgr>.Instance.TotalDungeonEffectByKind(Effect.Kind.TreasureAdd);
		int rareTreasureAddEffectVal = SingletonMonoBehaviour<GameMgr>.Instance.TotalDungeonEffectByKind (Effect.Kind.RareTreasurePercentAdd);

		// エネミ-以外はセル上からランダムに生成
		playerPosition = GetEmptyCells().PickRandom ();

		// ゴール生成
		var goal = GetOneLoadEmptyCells();
		// The goal prefers a dead end and falls back to any free cell when none exist.
		if (goal.Count <= 0) {
			// 一本道が無い場合は適当に生成
			goalPosition = GetEmptyCells().PickRandom ();
		}else {
			// 一本道があるとき
			goalPosition = goal.PickRandom ();
		}

		//  ほかのトレジャー生成
		int otherTNum = UnityEngine.Random.Range (1, place.treasureNum + 1);
		// Random.Range with ints excludes the maximum, so 1 to treasureNum treasures are drawn
		// before the effect bonus.
		int tNum = otherTNum + additionalTreasureEffectVal;
		// Measured after the goal is placed. For example, with tNum 5 and 3 free dead ends,
		// overflowNum is 2.
		int overflowNum  = tNum - GetOneLoadEmptyCells ().Count;

		// 一本道にトレジャーをおく（ショートカットを見つけさせないため
		GenTreasure (GetOneLoadEmptyCells(),tNum,rareTreasureAddEffectVal);
		// 一本道をに置くと足りないとき
		if (overflowNum > 0) {
			// Free cells are re-read, so cells used by the first batch are excluded.
			GenTreasure (GetEmptyCells(),overflowNum,rareTreasureAddEffectVal);
		}

		// 敵を生成		
		List<int> normalEnemyIDs = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv (place.enemyLvs, false,false);// 指定Lvのノーマルエネミーのリスト
		List<int> eliteEnemyIDs = SingletonMonoBehaviour<DB>.Instance.FindEnemiesByLv (place.enemyLvs, true,false); // 指定LvのエリートRareエネミーのリスト


		// エネミーとトレジャ-を生成
		enemyPositions = new List<EnemyPosition> ();
		// 敵の数を加算
		int enemyNum                = place.enemyNum + additionalEnemyEffectVal;
		// エリートが出現する確率を加算
		float eliteEnemyAppearRatio = MagicNum.EliteEnemyAppear  + (float)additionalEliteEffectVal/100;
		// Enemies go only on cells still free after player, goal and treasures.
		foreach (var p in GetEmptyCells ().PickRandom (enemyNum)) {
			int id;
			if(ProbCalc.Judge(eliteEnemyAppearRatio)){
				id    = eliteEnemyIDs.PickRandom ();
			}else{
				id    = normalEnemyIDs.PickRandom ();
			}
			var e = new EnemyPosition (p, id);
			enemyPositions.Add (e);
		}
	}

	private void GenTreasure(List<Vector2> cells,int num,int rareTreasureAddEffectVal){
		// Same percent-to-fraction step as the elite chance, for example 0.10 + 20/100 = 0.30.
		float rareTreasureAppearRatio = MagicNum.RareTreasureAppear + (float)rareTreasureAddEffectVal/100;// エリートとレアトレジャーが出現する確率を加算

		foreach (var p in cells.PickRandom (num)) {
			var e = new TreasurePosition (p, ProbCalc.Judge(rareTreasureAppearRatio));
			treasurePositions.Add (e);
		}
	}
	/// <summary>
	/// Dead ends are free road cells with exactly one NODE neighbour.
	/// </summary>
	public List<Vector2> GetOneLoadEmptyCells(){
		var cellList = new List<Vector2> ();
		GetEmptyCells().ForEach (p => {
			if(RoadNum(p) == 1){
				cellList.Add(p);
			}
		});
		return cellList;
	}
		

	// 道路数をカウント
	int RoadNum(Vector2 v){
		// Casting truncates the coordinates to ints.
		int x = (int)v.x;
		int y = (int)v.y;
		
		// Get returns -1 off the grid, which never equals NODE, so edges count as walls.
		var peripheryCells = new List<int> ()
		{
			Get(x - 1, y), Get(x + 1, y), Get(x, y - 1), Get(x, y + 1)
		};

		int roadCount = 0;
		foreach(var cell in peripheryCells){
			if(cell == NODE)
				roadCount ++;
		}
		return roadCount;
	}

	// 指定座標ののセルの入り口の数を返す（返されるセルはNODE = 1 か EMPTY = 0のはずなので
	int Get(int x,int y){
		if (IsOutOfRange(x, y)){
			return -1;//存在しない場合-1を返す
		}else{
			return cells[x,y];
		}
	}

	bool IsOutOfRange(int x, int y){
		if (x < 0 || x >= Width){
			return true;
		}
		if (y < 0 || y >= Height){
			return true;
		}
		return false;
	}

	// 指定確率で道を生成
	public void AddRandomCells(float percent){
		// Random.value lies in [0,1], so percent is a fraction. Only EMPTY cells are rolled, each
		// turning into NODE with that chance.
		for (int i = 0; i < cells.GetLength(0); i++) {
			for (int j = 0; j < cells.GetLength (1); j++) {
				if ((cells [i, j] == EMPTY) && (UnityEngine.Random.value < percent)) {
					cells[i, j] = NODE;
				}
			}
		}
	}
}
public class EnemyPosition{
	// モンスターの座標
	public Vector2 position;
	// モンスターのID
	public int  enemyId;
	/// <summary>
	/// The optional prefixId argument of the constructor defaults to 0.
	/// </summary>
	public int  prefixId;

	public EnemyPosition(){
	}
	public EnemyPosition(Vector2 position,int enemyId,int prefixId = 0){
		this.position = position;
		this.enemyId     = enemyId;
		this.prefixId    = prefixId;
	}
}
public class TreasurePosition{
	// 宝箱の座標
	public Vector2 position;
	// 宝箱が赤か
	public bool isRare;

	public TreasurePosition(){
	}
	/// <summary>
	/// GenTreasure sets isRare from a roll against the rare-treasure chance.
	/// </summary>
	public TreasurePosition(Vector2 position,bool isRare = false){
		this.position = position;
		this.isRare = isRare;
	}
}
public class TrapPosition{
	public Vector2 position;
	public TrapPosition(){
	}
	public TrapPosition(Vector2 position){
		this.position = position;
	}
}
