namespace Google2u
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// The LocalizeDB sheet, one entry per text key.
	/// </summary>
	public class LocalizeDB : MonoBehaviour
	{
		public List<LocalizeDBRow> Rows = new List<LocalizeDBRow>();

		/// <summary>
		/// Null when no row has this key.
		/// </summary>
		public LocalizeDBRow GetRow(string id)
		{
			return Rows.FirstOrDefault(z => z._id == id);
		}
	}
}
