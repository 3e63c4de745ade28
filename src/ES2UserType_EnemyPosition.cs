/*
 * Saves an enemy on the floor as its position, enemy id and prefix id, and Read takes them back in
 * Write's order.
 */
using UnityEngine;

public class ES2UserType_EnemyPosition : ES2Type {
	public ES2UserType_EnemyPosition() : base(typeof(EnemyPosition)) { }

	public override void Write(object obj, ES2Writer writer) {
		var e = (EnemyPosition)obj;
		writer.Write<Vector2>(e.position);
		writer.Write<int>(e.enemyId);
		writer.Write<int>(e.prefixId);
	}

	public override object Read(ES2Reader reader) {
		var e = new EnemyPosition();
		e.position = reader.Read<Vector2>();
		e.enemyId = reader.Read<int>();
		e.prefixId = reader.Read<int>();
		return e;
	}
}
