/// <summary>
/// A talent is kept by id and its required level; the rest comes from the table.
/// </summary>
public class ES2UserType_Talent : ES2Type {
	public ES2UserType_Talent() : base(typeof(Talent)) { }

	public override void Write(object obj, ES2Writer writer) {
		var t = (Talent)obj;
		writer.Write<int>(t.id);
		writer.Write<int>(t.requireLv);
	}

	public override object Read(ES2Reader reader) {
		var t = DB.Instance.FindTalent(reader.Read<int>());
		t.requireLv = reader.Read<int>();
		return t;
	}
}
