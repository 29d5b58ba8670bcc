/*
 * Serializable string key and value, with the value read back as a double, float, int or string.
 */
using System;

#pragma warning disable 0649

namespace SelneTia.JalraTo.Data
{
	[System.Serializable]
	public class KeyValue
	{
		public string Key;
		public string Value;

		public T GetData<T>()
		{
			T data = default(T);
			TypeCode eType = Type.GetTypeCode(typeof(T));

			// Parsing uses the current culture. A failed parse gives 0, so "3.5" read as int
			// returns 0; any type other than these four returns default(T).
			switch (eType)
			{
				case TypeCode.Double:
				{
					double dValue;
					double.TryParse(Value, out dValue);
					data = (T) Convert.ChangeType(dValue, eType);
					break;
				}
				case TypeCode.Single:
				{
					float fValue;
					float.TryParse(Value, out fValue);
					data = (T) Convert.ChangeType(fValue, eType);
					break;
				}
				case TypeCode.Int32:
				{
					int iValue;
					int.TryParse(Value, out iValue);
					data = (T) Convert.ChangeType(iValue, eType);
					break;
				}
				case TypeCode.String:
				{
					data = (T) Convert.ChangeType(Value, eType);
					break;
				}
			}

			return data;
		}
	}
}
