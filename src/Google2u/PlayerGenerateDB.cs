namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The PlayerGenerateDB sheet, one entry per row.
	/// </summary>
	public class PlayerGenerateDB : MonoBehaviour
	{
		public List<PlayerGenerateDBRow> Rows = new List<PlayerGenerateDBRow>();
	}
}
