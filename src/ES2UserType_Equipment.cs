using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gear is kept by table id, rarity, effect ids and slot; its stats come from the table.
/// </summary>
public class ES2UserType_Equipment : ES2Type {
	public ES2UserType_Equipment() : base(typeof(Equipment)) { }

	public override void Write(object obj, ES2Writer writer) {
		var e = (Equipment)obj;
		writer.Write<int>(e.id);
		writer.Write<Equippable.Rarity>(e.rarity);
		writer.Write<List<int>>(e.Effects.Select(z => z.id).ToList());
		writer.Write<int>(e.equippedSlot);
	}

	public override object Read(ES2Reader reader) {
		return new Equipment(reader.Read<int>(), reader.Read<Equippable.Rarity>(), reader.Read<List<int>>(), reader.Read<int>());
	}
}
