/*
 * Builds a job from a PlayerDBRow. It copies id, rarity and orb colours, creates the row's acts
 * through DB, and sets up level stats.
 */
using System.Collections.Generic;

public class Job {
	public int id;
	public Kind kind;
	public enum Kind{Adventurer=1,Recruiter,Fighter,Knight,Priest,Warrior,Vampire,HolyKnight,Barbarian,Harvester,Seeker};
	public int   rarity;
	public LvStatusMgr lvStatusMgr;

	public List<Act> acts = new List<Act> ();
	public List<Act.Color> orbSlots = new List<Act.Color> ();

	public Job (Google2u.PlayerDBRow r){
		id   = r._uid;
		// Ids 1 to 11 match named kinds. For other ids ToStringKind returns an empty string.
		kind = (Kind)id;
		rarity = r._rarity;

		r._actIds.ForEach (z => {
			Act act = SingletonMonoBehaviour<DB>.Instance.GenAct (z);
			// Marks acts created here as belonging to the job.
			act.isJobSpecific = true;
			acts.Add (act);
		});

		lvStatusMgr = new LvStatusMgr (r);
		// Adding zero experience still runs SetLv, so Lv starts at the level DB gives for zero
		// total experience.
		lvStatusMgr.AddExp (0);
	
		foreach (int i in r._orb) {
			orbSlots.Add ((Act.Color)i);
		}
			
	}
	/// <summary>
	/// Each kind maps to a localization key, "J" plus its number.
	/// </summary>
	public static string ToStringKind(Kind k){
		switch (k) {
		case Kind.Adventurer: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J1");
		case Kind.Recruiter: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J2");
		case Kind.Fighter: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J3");
		case Kind.Knight: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J4");
		case Kind.Priest: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J5");
		case Kind.Warrior: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J6");
		case Kind.Vampire: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J7");
		case Kind.HolyKnight: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J8");
		case Kind.Barbarian: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J9");
		case Kind.Harvester: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J10");
		case Kind.Seeker: return SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("J11");
		default: return string.Empty;
		}
	}



}
