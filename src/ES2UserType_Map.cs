/*
 * Saves a floor as its cell grid, the player and goal positions, and the enemy and treasure lists.
 * The lists go through the EnemyPosition and TreasurePosition types, and Read takes the five
 * values back in Write's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ES2UserType_Map : ES2Type {
	public ES2UserType_Map() : base(typeof(Map)) { }

	public override void Write(object obj, ES2Writer writer) {
		var m = (Map)obj;
		writer.Write<int[,]>(m.cells);
		writer.Write<Vector2>(m.playerPosition);
		writer.Write<Vector2>(m.goalPosition);
		writer.Write<List<EnemyPosition>>(m.enemyPositions);
		writer.Write<List<TreasurePosition>>(m.treasurePositions);
	}

	public override object Read(ES2Reader reader) {
		var m = new Map();
		m.cells = reader.Read<int[,]>();
		m.playerPosition = reader.Read<Vector2>();
		m.goalPosition = reader.Read<Vector2>();
		m.enemyPositions = reader.Read<List<EnemyPosition>>();
		m.treasurePositions = reader.Read<List<TreasurePosition>>();
		return m;
	}
}
