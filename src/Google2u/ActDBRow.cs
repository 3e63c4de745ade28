namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// One skill; a positive effect id makes it a buff lasting affect time seconds; a drop level above
	/// 0 makes it a skill orb.
	/// </summary>
	[System.Serializable]
	public class ActDBRow : IGoogle2uRow
	{
		public int _uid;
		public string _name;
		public string _name_en;
		public int _color;
		public bool _isAuto;
		public string _image2;
		public float _cd;
		public int _value;
		public int _sp;
		public int _targetType;
		public int _effectId;
		public float _affectTime;
		public int _dropEnemyLv;
	}
}
