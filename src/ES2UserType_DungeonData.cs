/// <summary>
/// Saves a run in progress: the place by id, the floor, HP and SP, the counters and the depth.
/// </summary>
public class ES2UserType_DungeonData : ES2Type {
	public ES2UserType_DungeonData() : base(typeof(DungeonData)) { }

	public override void Write(object obj, ES2Writer writer) {
		var d = (DungeonData)obj;
		writer.Write<int>(d.place.id);
		writer.Write<Map>(d.map);
		writer.Write<int>(d.SaveCurrentHP);
		writer.Write<int>(d.SaveCurrentSP);
		writer.Write<int>(d.normalTreasureNum.Value);
		writer.Write<int>(d.rareTreasureNum.Value);
		writer.Write<int>(d.actOrbNum.Value);
		writer.Write<int>(d.depth.Value);
	}

	public override object Read(ES2Reader reader) {
		var d = new DungeonData();
		d.SetPlace(reader.Read<int>());
		d.map = reader.Read<Map>();
		d.currentHp = reader.Read<int>();
		d.currentSp = reader.Read<int>();
		d.normalTreasureNum.Value = reader.Read<int>();
		d.rareTreasureNum.Value = reader.Read<int>();
		d.actOrbNum.Value = reader.Read<int>();
		d.SetDepth(reader.Read<int>());
		return d;
	}
}
