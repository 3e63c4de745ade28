using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An orb is kept by act id, rarity, effect ids, slot and favourite mark.
/// </summary>
public class ES2UserType_ActOrb : ES2Type {
	public ES2UserType_ActOrb() : base(typeof(ActOrb)) { }

	public override void Write(object obj, ES2Writer writer) {
		var o = (ActOrb)obj;
		writer.Write<int>(o.act.id);
		writer.Write<Equippable.Rarity>(o.rarity);
		writer.Write<List<int>>(o.act.effects.Select(z => z.id).ToList());
		writer.Write<int>(o.equippedSlot);
		writer.Write<bool>(o.favorite);
	}

	public override object Read(ES2Reader reader) {
		return new ActOrb(reader.Read<int>(), reader.Read<Equippable.Rarity>(), reader.Read<List<int>>(), reader.Read<int>(), reader.Read<bool>());
	}
}
