namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The TrophyDB sheet, one entry per row.
	/// </summary>
	public class TrophyDB : MonoBehaviour
	{
		public List<TrophyDBRow> Rows = new List<TrophyDBRow>();
	}
}
