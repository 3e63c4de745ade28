namespace Google2u
{
	/// <summary>
	/// One tech: learnable once the tech of open uid is learned. Value is an effect id for type 1 and
	/// an amount otherwise.
	/// </summary>
	[System.Serializable]
	public class TechDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _openUid;
		public int _techType;
		public int _kind;
		public int _targetJob;
		public int _value;
		public int _needPoint;
	}
}
