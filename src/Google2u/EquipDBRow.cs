namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One piece of equipment of an item level; image is the sprite name.
	/// </summary>
	[System.Serializable]
	public class EquipDBRow : IGoogle2uRow
	{
		public int _uid;
		public string _name;
		public string _name_en;
		public int _kind;
		public int _itemLv;
		public bool _isUnique;
		public int _hp;
		public int _atk;
		public int _def;
		public string _image;
	}
}
