namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The TechDB sheet, one entry per row.
	/// </summary>
	public class TechDB : MonoBehaviour
	{
		public List<TechDBRow> Rows = new List<TechDBRow>();
	}
}
