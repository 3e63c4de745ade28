namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One talent: its effect, the rank of hero tier that can draw it and its rarity.
	/// </summary>
	[System.Serializable]
	public class TalentDBRow : IGoogle2uRow
	{
		public int _uid;
		public string _name;
		public string _name_en;
		public int _rank;
		public int _rarity;
		public int _img;
		public int _effectId;
	}
}
