namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The LevelDB sheet, one entry per row.
	/// </summary>
	public class LevelDB : MonoBehaviour
	{
		public List<LevelDBRow> Rows = new List<LevelDBRow>();
	}
}
