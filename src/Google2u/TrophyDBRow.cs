namespace Google2u
{
	/// <summary>
	/// Points given once for beating an enemy with a job.
	/// </summary>
	[System.Serializable]
	public class TrophyDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _enemyId;
		public int _jobKind;
		public int _value;
	}
}
