namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The EffectDB sheet, one entry per row.
	/// </summary>
	public class EffectDB : MonoBehaviour
	{
		public List<EffectDBRow> Rows = new List<EffectDBRow>();
	}
}
