namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One hero tier: its price, the jobs drawn and the highest talent rank.
	/// </summary>
	[System.Serializable]
	public class PlayerGenerateDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _price;
		public int _rank;
		public List<int> _jobIds;
		public int _talentMaxLv;
	}
}
