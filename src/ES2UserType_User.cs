/// <summary>
/// Saves the user's uid, held and spent points, finalClearPlaceId and language. Read must take
/// these five values back in the same order that Write puts them down.
/// </summary>
public class ES2UserType_User : ES2Type {
	public ES2UserType_User() : base(typeof(User)) { }

	public override void Write(object obj, ES2Writer writer) {
		var u = (User)obj;
		writer.Write<string>(u.uid);
		writer.Write<int>(u.havePoint);
		writer.Write<int>(u.spentPoint);
		writer.Write<int>(u.finalClearPlaceId);
		writer.Write<string>(u.lang);
	}

	public override object Read(ES2Reader reader) {
		var u = new User();
		u.uid = reader.Read<string>();
		u.havePoint = reader.Read<int>();
		u.spentPoint = reader.Read<int>();
		u.finalClearPlaceId = reader.Read<int>();
		u.lang = reader.Read<string>();
		return u;
	}
}
