namespace Google2u
{
	/// <summary>
	/// Total exp needed for a level; rows ascend, the first at 0 exp.
	/// </summary>
	[System.Serializable]
	public class LevelDBRow : IGoogle2uRow
	{
		public int _level;
		public int _totalExp;
	}
}
