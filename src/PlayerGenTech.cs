/// <summary>
/// A tech that changes player generation; its kind is decoded from the TechDB row as more generated
/// players, a new tier, or a talent count. ToString with "t" returns the localized PG text for the
/// kind, or the enum name for any other value. "d" returns empty, and other formats return a debug
/// line.
/// </summary>
public class PlayerGenTech : Tech {
    public enum Kind {
        AddGenerateNum = 1,
        AddNewTier = 2,
        TalentNum = 3
    }

    public Kind kind;

    public PlayerGenTech(Google2u.TechDBRow r):base(r){
        kind = (Kind)r._kind;
    }

    public override string ToString(string format){
        if(format == "t"){
            if(kind == Kind.AddGenerateNum){
                return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("PG1");
            }else if(kind == Kind.AddNewTier){
                return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("PG2");
            }else if(kind == Kind.TalentNum){
                return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("PG3");
            }else{
                return kind.ToString();
            }
        }else if(format == "d"){
            return string.Empty;
        }else{
            return "ID:" + id + " P:" + unlockPoint + "\nPlayerGenTech";
        }
    }
}
