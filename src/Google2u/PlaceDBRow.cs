namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One place: the floors, their size and look, the enemy levels met and the item levels found.
	/// Depths and fixed map ids pair by index.
	/// </summary>
	[System.Serializable]
	public class PlaceDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _openId;
		public string _name;
		public string _nameEn;
		public List<int> _enemyLvs;
		public int _depth;
		public int _width;
		public int _height;
		public int _treasureLowLv;
		public int _treasureHighLv;
		public int _bgm;
		public int _bg;
		public int _cellType;
		public int _cellDensity;
		public int _treasureRateId;
		public int _lightType;
		public int _enemyDensity;
		public List<int> _fixedMapIds;
		public List<int> _fixedMapDepths;
	}
}
