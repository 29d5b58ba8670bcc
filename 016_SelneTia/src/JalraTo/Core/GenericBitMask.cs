using System;
using System.Text;

namespace SelneTia.JalraTo.Core
{
	/// <summary>
	/// A set of enum values held as bits, one per value in the order the enum declares them.
	/// </summary>
	public class GenericBitMask<T> where T : struct, IConvertible
	{
		private long _bits;

		public GenericBitMask()
		{
		}

		public GenericBitMask(T bit)
		{
			Set(bit);
		}

		public GenericBitMask(params T[] bits)
		{
			Set(bits);
		}

		/// <summary>
		/// True starts with every value of the enum set, false with none.
		/// </summary>
		public GenericBitMask(bool initialValues)
		{
			if (initialValues)
			{
				foreach (T value in Enum.GetValues(typeof(T)))
				{
					Set(value);
				}
			}
		}

		private static long BitOf(T value)
		{
			return 1L << value.ToInt32(null);
		}

		public void Set(params T[] bits)
		{
			foreach (var bit in bits)
			{
				_bits |= BitOf(bit);
			}
		}

		public void Clear(params T[] bits)
		{
			foreach (var bit in bits)
			{
				_bits &= ~BitOf(bit);
			}
		}

		/// <summary>
		/// True only when every value given is set.
		/// </summary>
		public bool Has(params T[] bits)
		{
			foreach (var bit in bits)
			{
				if ((_bits & BitOf(bit)) == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// How many values of the enum are set.
		/// </summary>
		public int Count()
		{
			int count = 0;
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				if (Has(value))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Every value of the enum with whether it is set, as "Name: True", one a line or
		/// comma-separated on a single line.
		/// </summary>
		public string GetPrettyPrintState(bool singleLine)
		{
			var builder = new StringBuilder();
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				if (builder.Length > 0)
				{
					builder.Append(singleLine ? ", " : "\n");
				}
				builder.Append(value).Append(": ").Append(Has(value));
			}
			return builder.ToString();
		}
	}
}
