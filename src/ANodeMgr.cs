/*
 * Builds a four-way grid graph over the ANode objects and searches it best-first, ranking nodes by
 * steps taken plus Manhattan distance to the goal. Init must run first, because GetPath reads the
 * node list and the neighbour links that Init stores. GetPath resets each node's heuristic,
 * status, parent and overlay. It then expands nodes until one reaches the goal, and walks parent
 * links back from that node to build the returned path and light its overlays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ANodeMgr : MonoBehaviour {

	#region フィールド
	private List<ANode> nodes;                   // ノードのリスト
	#endregion

	/// <summary>
	/// ノードのリストを受け取って、各ノードの隣接するノードを事前に取得しておく
	/// </summary>
	/// <param name="ns">ノードのリスト</param>
	public void Init(List<ANode> ns){
		nodes = ns;
		// 各ノードの隣接するノードを取っておく
		foreach (ANode childNode in nodes) {
			// Candidate neighbours are the four cells one unit away on x or z, with y fixed at 0.
			var neighborPositions = new List<Vector3>(){
				new Vector3(childNode.transform.position.x-1.0F,0.0F,childNode.transform.position.z),
				new Vector3(childNode.transform.position.x+1.0F,0.0F,childNode.transform.position.z),
				new Vector3(childNode.transform.position.x,0.0F,childNode.transform.position.z-1.0F),
				new Vector3(childNode.transform.position.x,0.0F,childNode.transform.position.z+1.0F)
			};
			foreach (ANode one in nodes) {
				// List.Contains compares the Vector3 values exactly, so a node matches only if it
				// sits at y 0 and exactly one unit off on one axis. Calling Init again appends the
				// same neighbours a second time, because SetNeighbors only adds.
				if (neighborPositions.Contains (one.transform.position)) {
					childNode.SetNeighbors (one);
				}
			}
		}
	}


	//　A*アルゴリズムでルートを返す（最初がゴール、最後がスタート）
	public List<Vector2> GetPath(GameObject start,GameObject goal){
		// 見積りコストを計算する
		foreach (ANode one in nodes) {
			// Each node's heuristic is |goal.x - x| + |goal.z - z|, using the node's rounded
			// coordinates. IsGoal later means that distance is 0.
			one.SetHeuristic (GetPosition(goal));
			one.SetOverlay (false);
		}
		// 調査予定のリスト
		List<ANode> openList = new List<ANode>();
		// スタート地点のノードを開く
		ANode firstNode = GetNodeByPosition (GetPosition(start));
		// 調査予定リストに追加
		openList.Add(firstNode);
		// 試行回数の上限を設定
		// 足りないと正しく答えが導き出せず、多過ぎると時間がかかる
		for (int iter = 0; iter < 1000; iter++){
			// 調査予定リストから見積りコストが小さいノードから調査していく
			ANode currentNode = openList.OrderBy (o => o.Score ()).FirstOrDefault ();
			// 次のノードが無かった場合は行き詰まっているため、いったん抜け出す
			if (currentNode == null){
				// The open list is empty, so every reachable node was expanded without reaching
				// the goal.
				return null;
			}
			// ゴールについていたなら
			if (currentNode.IsGoal ()){
				// DumpRecursive adds this node first and then each parent, up to a node with no
				// parent. Reversing the list makes it run from start to goal.
				var points = new List<Vector2> ();
				currentNode.DumpRecursive (points);
				// 反転
				points.Reverse ();
				// 返す
				return points;
			}
			//　探索済みリストに現在調査してるノードを入れて
			currentNode.Close ();
			// 調査待ちリストから現在調査してるノードを取る
			openList.Remove (currentNode);
			// 隣接したノードを試して行く
			foreach (ANode one in currentNode.neighbors){
				// 開いたノードだけ、
				if (one.CanOpen ()) {
					//　開く
					one.Open (currentNode, currentNode.cost + 1);
					// 調査予定リストに追加
					openList.Add(one);
				}
			}
		}
		// ここまでやって返せてない＝パスが存在してない
		return null;
	}
	//　オーバーレイをすべて消す
	public void ResetAllOverlay(){
		foreach (ANode one in nodes) {
			one.SetOverlay (false);
		}
	}

	/// <summary>
	/// Rounds both components and returns the first node at that grid spot, or null if none
	/// matches.
	/// </summary>
	private ANode GetNodeByPosition(Vector2 v2){
		return nodes.FirstOrDefault (node => node.x == Mathf.RoundToInt (v2.x) && node.z == Mathf.RoundToInt (v2.y));
	}

	private Vector2 GetPosition(GameObject go){
		// Vector2.y carries the world z coordinate, and height is dropped.
		return new Vector2 (go.transform.position.x, go.transform.position.z);
	}




}
