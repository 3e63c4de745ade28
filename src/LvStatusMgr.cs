/// <summary>
/// Holds a job's experience total and level, and derives stats from a first value and a per-level
/// growth. Growth is last/100 per level in integer division, so lastHP 250 at Lv 50 adds 250/100*50
/// = 100. Lv changes only through SetLv, which asks DB for the level of TotalExp and returns true
/// only if it rose. The experience views also delegate to DB.
/// </summary>
public class LvStatusMgr {
	int firstHP;
	int firstATK;
	int firstDEF;
	int firstSP;
	int lastHP;
	int lastATK;
	int lastDEF;
	int lastSP;
	const int LastLv = 100;

	public LvStatusMgr (Google2u.PlayerDBRow r){
		firstHP = r._fhp;
		lastHP  = r._lhp;
		firstATK = r._fatk;
		lastATK = r._latk;
		firstDEF = r._fdef;
		lastDEF = r._ldef;
		firstSP = r._sp;
		lastSP = r._lsp;
	}
	public int TotalExp{ get; private set;}
	public int Lv{get; private set;}
	public int NextLvRemainExp{get{return SingletonMonoBehaviour<DB>.Instance.NextLvRemainExp (TotalExp, Lv);}}
	public float NextLvExpRatio{get{return SingletonMonoBehaviour<DB>.Instance.NextLvExpRatio (TotalExp, Lv);}}
	public int CurrentExp{get{return SingletonMonoBehaviour<DB>.Instance.CurrentExpFromTotalExp (TotalExp, Lv);}}

	public int HP{get{return firstHP + lastHP/LastLv*Lv;}}
	public int SP{get{return firstSP + lastSP/LastLv*Lv;}}
	public int ATK{get{return firstATK + lastATK/LastLv*Lv;}}
	public int DEF{get{return firstDEF + lastDEF/LastLv*Lv;}}


	// 経験値追加。Lvup時にtrueを返す
	public bool AddExp(int exp){
		TotalExp += exp;
		return SetLv ();
	}

	public bool SetLv(){
		int prevLv   = Lv;
		Lv = SingletonMonoBehaviour<DB>.Instance.FindLv (TotalExp);
		return (Lv > prevLv);
	} 


}
