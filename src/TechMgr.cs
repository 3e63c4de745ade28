using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The learned techs and what they give: job effects, hero generation and extra days.
/// </summary>
public class TechMgr {
	public const int BASEGENERATENUM = 3;
	public const int BASETALENTNUM = 2;

	public List<Tech> learned = new List<Tech>();

	public TechMgr(List<int> ids) {
		ids.ForEach(z => Add(DB.Instance.FindTech(z)));
	}

	public void Add(Tech t) {
		learned.Add(t);
	}

	public bool IsLearned(Tech t) {
		return learned.Any(z => z.id == t.id);
	}

	/// <summary>
	/// A tech opens once the tech named by its openId is learned.
	/// </summary>
	public bool CanLearn(Tech t) {
		return !IsLearned(t) && learned.Any(z => z.id == t.openId);
	}

	public int AllLearnedPoint { get { return learned.Sum(z => z.unlockPoint); } }

	public IEnumerable<Effect> GetJobEffects(Job.Kind kind) {
		return learned.OfType<JobEffectTech>().Where(z => z.Valid(kind)).Select(z => z.effect);
	}

	/// <summary>
	/// The value of a PlayerGenTech is the amount it adds.
	/// </summary>
	int PlayerGenValue(PlayerGenTech.Kind kind) {
		return learned.OfType<PlayerGenTech>().Where(z => z.kind == kind).Sum(z => z.value);
	}

	public int EnablePlayerGenTier { get { return 1 + PlayerGenValue(PlayerGenTech.Kind.AddNewTier); } }
	public int GenerateCharacterNum { get { return BASEGENERATENUM + PlayerGenValue(PlayerGenTech.Kind.AddGenerateNum); } }
	public int TalentNum { get { return BASETALENTNUM + PlayerGenValue(PlayerGenTech.Kind.TalentNum); } }

	public int AddDay {
		get { return learned.OfType<GeneralEffectTech>().Where(z => z.kind == GeneralEffectTech.Kind.AddDay).Sum(z => z.value); }
	}
}
