using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every trophy of the table, with the owned ones marked.
/// </summary>
public class TrophyMgr {
	public List<Trophy> trophies;

	public TrophyMgr(List<int> ownedIds) {
		trophies = DB.Instance.GenTrophies();
		trophies.ForEach(z => z.owned = ownedIds.Contains(z.id));
	}

	/// <summary>
	/// Owns the trophies for this enemy and the hero's job not owned yet, adds their points and
	/// returns them (0 when none).
	/// </summary>
	public int Unlock(int enemyId) {
		var kind = GameMgr.Instance.core.job.kind;
		var got = trophies.Where(z => !z.owned && z.enemyId == enemyId && z.jobKind == kind).ToList();
		got.ForEach(z => z.owned = true);
		var p = got.Sum(z => z.value);
		GameMgr.Instance.AddPoint(p);
		return p;
	}
}
