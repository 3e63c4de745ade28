namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The ActEffectDB sheet, one entry per row.
	/// </summary>
	public class ActEffectDB : MonoBehaviour
	{
		public List<ActEffectDBRow> Rows = new List<ActEffectDBRow>();
	}
}
