namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The EnemyDB sheet, one entry per row.
	/// </summary>
	public class EnemyDB : MonoBehaviour
	{
		public List<EnemyDBRow> Rows = new List<EnemyDBRow>();
	}
}
