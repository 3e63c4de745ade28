namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The PlaceDB sheet, one entry per row.
	/// </summary>
	public class PlaceDB : MonoBehaviour
	{
		public List<PlaceDBRow> Rows = new List<PlaceDBRow>();
	}
}
