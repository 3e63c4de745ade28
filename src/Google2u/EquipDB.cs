namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The EquipDB sheet, one entry per row.
	/// </summary>
	public class EquipDB : MonoBehaviour
	{
		public List<EquipDBRow> Rows = new List<EquipDBRow>();
	}
}
