/*
 * Converts one row of six string cells into integer fields and returns them as strings, by column
 * position or by column name. The constructor parses uid, kind, category, rarity, value and danger
 * one after another, each in its own block, so a cell that fails to parse only leaves its own
 * field at 0 and the other fields are still filled. Length, the indexer, GetStringDataByIndex,
 * GetStringData and ToString all list the same six columns in the same order, so adding or
 * reordering a column means editing every one of them.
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
	/// _uid : UID
	/// _kind : 종류
	/// _category : 카테고리
	/// _rarity : 희귀
	/// _value : 기본 수치
	/// _danger : 직접 사용 여부
	/// </summary>
	[System.Serializable]
	public class EffectDBRow : IGoogle2uRow
	{
		public int _uid;
		public int _kind;
		public int _category;
		public int _rarity;
		public int _value;
		public int _danger;
		
		public EffectDBRow(string __id, string __uid, string __kind, string __category, string __rarity, string __value, string __danger)
		{
			{
						// Each block has its own scope, so each column can reuse the name temp.
						int temp;
				// NumberStyles.Any with the invariant culture allows thousands separators, a zero
				// fraction and parentheses, so "(5)" becomes -5 and "2.0" becomes 2, while "2.5"
				// fails and only logs an error.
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
				if (int.TryParse(__category, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_category = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _category string: " + __category + " to int");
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
			{
						int temp;
				// The danger column is read as a full int like the others, so any integer in the
				// cell is stored unchanged.
				if (int.TryParse(__danger, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				{
					_danger = temp;
				}
				else
				{
					Debug.LogError("Failed To Convert _danger string: " + __danger + " to int");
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
			// Matches the six cases in GetStringDataByIndex, where index 5 is the last column,
			// danger.
			return 6;   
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
			// Indices outside 0 to 5, negatives included, match no case and return an empty string
			// instead of throwing.
			switch (index)
			{
				case 0:
					ret = _uid.ToString();
					break;
				case 1:
					ret = _kind.ToString();
					break;
				case 2:
					ret = _category.ToString();
					break;
				case 3:
					ret = _rarity.ToString();
					break;
				case 4:
					ret = _value.ToString();
					break;
				case 5:
					ret = _danger.ToString();
					break;
			}
			return ret;
		}

		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			// Lookup is an exact, case-sensitive match on the field name including its underscore;
			// any other text returns an empty string.
			switch (colID)
			{
				case "_uid":  
					ret = _uid.ToString();
					break;
				case "_kind":  
					ret = _kind.ToString();
					break;
				case "_category":  
					ret = _category.ToString();
					break;
				case "_rarity":  
					ret = _rarity.ToString();
					break;
				case "_value":  
					ret = _value.ToString();
					break;
				case "_danger":  
					ret = _danger.ToString();
					break;
			}
			return ret;

		}

		/// <summary>
		/// Override ToString() to return all of the data values.
		/// </summary>
		public override string ToString()
		{	
			// For uid 7 and kind 2 the result begins "{_uid : 7} {_kind : 2} " and ends with a
			// trailing space after the last brace; fields that failed to parse appear as 0.
			string dataInString = string.Empty;
			dataInString += "{_uid : " + _uid.ToString() +  "} ";
			dataInString += "{_kind : " + _kind.ToString() +  "} ";
			dataInString += "{_category : " + _category.ToString() +  "} ";
			dataInString += "{_rarity : " + _rarity.ToString() +  "} ";
			dataInString += "{_value : " + _value.ToString() +  "} ";
			dataInString += "{_danger : " + _danger.ToString() +  "} ";
			return dataInString;
		}

	}
}
