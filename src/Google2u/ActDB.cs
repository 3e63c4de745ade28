namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The ActDB sheet, one entry per row.
	/// </summary>
	public class ActDB : MonoBehaviour
	{
		public List<ActDBRow> Rows = new List<ActDBRow>();
	}
}
