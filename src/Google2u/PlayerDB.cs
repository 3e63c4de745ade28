namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The PlayerDB sheet, one entry per row.
	/// </summary>
	public class PlayerDB : MonoBehaviour
	{
		public List<PlayerDBRow> Rows = new List<PlayerDBRow>();
	}
}
