namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One enemy of an enemy level; ids 201 to 299 are elites, a boss carries a score.
	/// </summary>
	[System.Serializable]
	public class EnemyDBRow : IGoogle2uRow
	{
		public int _uid;
		public string _name;
		public string _nameEn;
		public int _enemyLv;
		public bool _isElite;
		public bool _isBoss;
		public int _hp;
		public int _atk;
		public int _def;
		public int _exp;
		public int _score;
		public int _image;
		public List<int> _actIds;
	}
}
