/*
 * Saves a treasure on the floor as its position and whether it is rare, read back in the order
 * written.
 */
using UnityEngine;

public class ES2UserType_TreasurePosition : ES2Type {
	public ES2UserType_TreasurePosition() : base(typeof(TreasurePosition)) { }

	public override void Write(object obj, ES2Writer writer) {
		var t = (TreasurePosition)obj;
		writer.Write<Vector2>(t.position);
		writer.Write<bool>(t.isRare);
	}

	public override object Read(ES2Reader reader) {
		var t = new TreasurePosition();
		t.position = reader.Read<Vector2>();
		t.isRare = reader.Read<bool>();
		return t;
	}
}
