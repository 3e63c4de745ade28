namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One job: uid is the Job.Kind value; stats at level 0 (f) and their gain over 100 levels (l);
	/// acts and orb slot colours.
	/// </summary>
	[System.Serializable]
	public class PlayerDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _rarity;
		public List<int> _actIds;
		public int _fhp;
		public int _lhp;
		public int _fatk;
		public int _latk;
		public int _fdef;
		public int _ldef;
		public int _sp;
		public int _lsp;
		public List<int> _orb;
	}
}
