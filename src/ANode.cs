using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ANode : MonoBehaviour,IPointerClickHandler {
	// 探索状況
	enum Status{
		None,   // 未調査
		Open,   // 調査中（探索予定リストの中に入ってるノード）
		Closed // 調査済み（探索すみリストの中に入ってるノード）
	}

	Status currentStatus;

	/// <summary>
	/// Set from the value passed to Open: the parent's cost plus one step.
	/// </summary>
	public int cost;                            // ゴールまで辿り着くまでかかった累計
	int heuristicCost;
	ANode parentNode;                    // 一つ前のノードの情報

	[HideInInspector]// インスペクター非表示
	public List<ANode> neighbors = new List<ANode>(); // 隣接したノード

	/// <summary>
	/// ゲームオブジェクトのパラメータから、X座標値取得
	/// </summary>
	public int x{
		get{
			return Mathf.RoundToInt (gameObject.transform.position.x);
		}
	}
	/// <summary>
	/// ゲームオブジェクトのパラメータから、Z座標値取得
	/// </summary>
	public int z{
		get{
			return Mathf.RoundToInt (gameObject.transform.position.z);
		}
	}

	/// <summary>
	/// 隣接リストにｌ追加
	/// </summary>
	/// <param name="node">ノード.</param>
	public void SetNeighbors(ANode node){
		neighbors.Add (node);
	}

	/// <summary>
	/// ヒューリスティックコストを計算
	/// </summary>
	/// <param name="goal">ゴール</param>
	public void SetHeuristic(Vector2 goal){
		// Clears the search state and parent as well, so this must run on every node before each
		// search.
		currentStatus = Status.None;
		parentNode = null;
		float dx = Mathf.Abs (goal.x - x);
		float dz = Mathf.Abs (goal.y - z);
		// Manhattan distance to the goal. Example: goal (3,5) and node (1,2) give 2+3 = 5.
		heuristicCost =  (int)(dx + dz);
	}

	// 探索予定リストに追加
	public void Open(ANode parent,int cost){
		currentStatus = Status.Open;
		this.cost     = cost;
		parentNode    = parent;
	}

	// 探索済みリストに入れる
	public void Close(){
		currentStatus = Status.Closed;
	}

	/// <summary>
	/// このノードはゴール地点であるか
	/// </summary>
	public bool IsGoal(){
		// The cost is zero only at the goal's own rounded coordinates.
		return heuristicCost <= 0;
	}

	/// <summary>
	/// 総コスト計算（ヒューリスティックコスト＋移動回数コスト）の見積もり値
	/// </summary>
	/// <returns>総コスト</returns>
	public int Score(){
		return cost + heuristicCost;
	}

	/// <summary>
	/// 一つ前まで遡って経路を記録する
	/// </summary>
	public void DumpRecursive(List<Vector2> points){
		// リストに現在の自分の座標を入れる
		points.Add(new Vector2(x, z));
		// Switches on this node's child overlay objects to show the path.
		SetOverlay (true);
		// 親ノードがルートじゃなかったら
		if (parentNode != null){
			// 親ノードを対象に再帰的に呼び出し
			parentNode.DumpRecursive(points);
		}
	}
	public void SetOverlay(bool isOn){
		// Toggles every direct child of the node.
		foreach (Transform trans in gameObject.transform) {
			trans.gameObject.SetActive (isOn);
		}
	}

	public void Dump(){
		print (gameObject.name);
	}

	/// <summary>
	/// このノードを調査候補に出来るかどうか
	/// </summary>
	/// <returns><c>true</c> 調査対象にしていい場合 false 無理な場合</returns>
	public bool CanOpen(){
		// 探索が済んでいたら何もしない
		return currentStatus == Status.None;
	}

	public override string ToString() {
		return "X:" + x + " Z:" + z + " NB:" + neighbors.Count + " " + gameObject.name;
	}

	#region IPointerClickHandler

	/// <summary>
	/// Forwards the tapped tile to DungeonMgr.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData){
		SingletonMonoBehaviour<DungeonMgr>.Instance.TapCell (gameObject);
	}
	#endregion
}
