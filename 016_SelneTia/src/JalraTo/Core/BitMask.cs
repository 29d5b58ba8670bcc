using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core
{
	/// <summary>
	/// A set of enum values kept as one serialised int, one bit per value in the order the enum
	/// declares them, so it can be ticked in the inspector.
	/// </summary>
	[Serializable]
	public class BitMask<T> where T : struct, IConvertible
	{
		[SerializeField]
		private int _mask;

		public BitMask()
		{
		}

		/// <summary>
		/// The whole mask, one bit per enum value.
		/// </summary>
		public int Value
		{
			get { return _mask; }
			set { _mask = value; }
		}

		public bool IsActive(T value)
		{
			return (_mask & (1 << value.ToInt32(null))) != 0;
		}
	}
}
