/*
 * Converts one row of string cells into four integer fields and reads them back as strings, either
 * by column position or by column name. The constructor parses each cell separately, so one bad
 * cell only affects its own field. Length, the indexer and GetStringDataByIndex share one column
 * order (uid, kind, rarity, value), so a new column must be added to all of them together.
 */
namespace Google2u
{
	using System.Globalization;
	using UnityEngine;
	using GaroudaPinPin;
	using System;
	using System.Linq;
	using Object = UnityEngine.Object;

	/// <summary>
	/// _uid : 누적UID
	/// _kind : Who Act
	/// _rarity : Rarity
	/// _value : 발동 시 효과 값
	/// </summary>
	[System.Serializable]
	public class ActEffectDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _kind;
		public int _rarity;
		public int _value;
		
		public ActEffectDBRow(string __id, string __uid, string __kind, string __rarity, string __value)
		{
			{
						// Each column gets its own block, so every block can reuse the name temp.
						int temp;
				// NumberStyles.Any with the invariant culture accepts separators and a zero
				// fraction, so "1,200" becomes 1200 while "3.5" fails; on failure the error is
				// logged and the field stays 0.
				if (int.TryParse(__uid, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_uid = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _uid string: " + __uid + " to int");
				}
				}
			{
						int temp;
				if (int.TryParse(__kind, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_kind = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _kind string: " + __kind + " to int");
				}
				}
			{
						int temp;
				if (int.TryParse(__rarity, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_rarity = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _rarity string: " + __rarity + " to int");
				}
				}
			{
						int temp;
				if (int.TryParse(__value, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_value = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _value string: " + __value + " to int");
				}
				}
		}

		/// <summary>
		/// Return the number of data values in this record.
		/// </summary>
		public int Length
		{ 
		  get
		  {
			// Matches the four cases in GetStringDataByIndex, so callers can loop over indices 0
			// to Length - 1.
			return 4;   
		  } 
		}

		/// <summary>
		/// Return the data value at the specified index as a string.
		/// </summary>
		public string this[int i]
		{
		  get
		  {
			return GetStringDataByIndex(i);
		  }
		}

		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			// Any index outside 0 to 3, negatives included, matches no case and returns an empty
			// string instead of throwing.
			switch (index)
			{
				case 0:
					ret = _uid.ToString();
					break;
				case 1:
					ret = _kind.ToString();
					break;
				case 2:
					ret = _rarity.ToString();
					break;
				case 3:
					ret = _value.ToString();
					break;
			}
			return ret;
		}

		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			// Names must match the field names exactly, underscore and case included; "_UID" or
			// "uid" returns an empty string.
			switch (colID)
			{
				case "_uid":  
					ret = _uid.ToString();
					break;
				case "_kind":  
					ret = _kind.ToString();
					break;
				case "_rarity":  
					ret = _rarity.ToString();
					break;
				case "_value":  
					ret = _value.ToString();
					break;
			}
			return ret;

		}

		/// <summary>
		/// Override ToString() to return all of the data values.
		/// </summary>
		public override string ToString()
		{	
			string dataInString = string.Empty;
			dataInString += "{_uid : " + _uid.ToString() +  "} ";
			dataInString += "{_kind : " + _kind.ToString() +  "} ";
			dataInString += "{_rarity : " + _rarity.ToString() +  "} ";
			dataInString += "{_value : " + _value.ToString() +  "} ";
			return dataInString;
		}

	}
}
