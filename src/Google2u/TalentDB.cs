namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The TalentDB sheet, one entry per row.
	/// </summary>
	public class TalentDB : MonoBehaviour
	{
		public List<TalentDBRow> Rows = new List<TalentDBRow>();
	}
}
