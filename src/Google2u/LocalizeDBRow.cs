namespace Google2u
{
	/// <summary>
	/// One text by key, in Japanese and English.
	/// </summary>
	[System.Serializable]
	public class LocalizeDBRow : IGoogle2uRow
	{
		public string _id;
		public string _JA;
		public string _EN;
	}
}
