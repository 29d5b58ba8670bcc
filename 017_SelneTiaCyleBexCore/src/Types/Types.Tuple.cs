using System;
using SelneTia.CyleBex.Core.Types.Impl;


namespace SelneTia.CyleBex.Core.Types
{
	#region ITuple
	/// <summary>
	/// Common base of every tuple; the Rest of a long tuple is constrained to it.
	/// </summary>
	public interface ITuple
	{
	}

	/// <summary>
	/// A tuple of one element.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	public interface ITuple<T1> : ITuple
	{
		/// <summary>
		/// Gets the first element.
		/// </summary>
		T1 Item1 { get; }
	}

	/// <summary>
	/// A tuple of two elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	/// <typeparam name="T2">Type of the second element.</typeparam>
	public interface ITuple<T1, T2> : ITuple<T1>
	{
		/// <summary>
		/// Gets the second element.
		/// </summary>
		T2 Item2 { get; }
	}

	/// <summary>
	/// A tuple of three elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	/// <typeparam name="T2">Type of the second element.</typeparam>
	/// <typeparam name="T3">Type of the third element.</typeparam>
	public interface ITuple<T1, T2, T3> : ITuple<T1, T2>
	{
		/// <summary>
		/// Gets the third element.
		/// </summary>
		T3 Item3 { get; }
	}

	/// <summary>
	/// A tuple of four elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	/// <typeparam name="T2">Type of the second element.</typeparam>
	/// <typeparam name="T3">Type of the third element.</typeparam>
	/// <typeparam name="T4">Type of the fourth element.</typeparam>
	public interface ITuple<T1, T2, T3, T4> : ITuple<T1, T2, T3>
	{        
		/// <summary>
		/// Gets the fourth element.
		/// </summary>
		T4 Item4 { get; }
	}

	/// <summary>
	/// A tuple of five elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	/// <typeparam name="T2">Type of the second element.</typeparam>
	/// <typeparam name="T3">Type of the third element.</typeparam>
	/// <typeparam name="T4">Type of the fourth element.</typeparam>
	/// <typeparam name="T5">Type of the fifth element.</typeparam>
	public interface ITuple<T1, T2, T3, T4, T5> : ITuple<T1, T2, T3, T4>
	{
		/// <summary>
		/// Gets the fifth element.
		/// </summary>
		T5 Item5 { get; }
	}

	/// <summary>
	/// A tuple of six or more elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first element.</typeparam>
	/// <typeparam name="T2">Type of the second element.</typeparam>
	/// <typeparam name="T3">Type of the third element.</typeparam>
	/// <typeparam name="T4">Type of the fourth element.</typeparam>
	/// <typeparam name="T5">Type of the fifth element.</typeparam>
	/// <typeparam name="TTuple">Type of the tuple containing the remaining elements.</typeparam>
	public interface ITuple<T1, T2, T3, T4, T5, TTuple> : ITuple<T1, T2, T3, T4, T5> where TTuple : ITuple
	{
		/// <summary>
		/// Gets the tuple wrapping all further arguments.
		/// </summary>
		TTuple Rest { get; }
	}
	#endregion

	/// <summary>
	/// Factory that returns tuples through their interfaces, hiding the internal implementation
	/// classes.
	/// </summary>
	public static class Tuple
	{
		public static ITuple<T1> Create<T1>(T1 p1)
		{
			return new Impl.Tuple<T1>(p1);
		}

        public static ITuple<T1, T2> Create<T1, T2>(T1 p1, T2 p2)
		{
			return new Impl.Tuple<T1, T2>(p1, p2);
		}

        public static ITuple<T1, T2, T3> Create<T1, T2, T3>(T1 p1, T2 p2, T3 p3)
		{
			return new Impl.Tuple<T1, T2, T3>(p1, p2, p3);
		}

        public static ITuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 p1, T2 p2, T3 p3, T4 p4)
		{
			return new Impl.Tuple<T1, T2, T3, T4>(p1, p2, p3, p4);
		}
        
        public static ITuple<T1, T2, T3, T4, T5> Create<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
		{
			return new Impl.Tuple<T1, T2, T3, T4, T5>(p1, p2, p3, p4, p5);
		}

        /// <summary>
        /// For six or more values, the first five are stored directly and the rest are nested in
        /// another tuple, which can nest again for any length.
        /// </summary>
        public static ITuple<T1, T2, T3, T4, T5, TTuple> Create<T1, T2, T3, T4, T5, TTuple>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, TTuple rest) where TTuple : ITuple
		{
			return new Impl.Tuple<T1, T2, T3, T4, T5, TTuple>(p1, p2, p3, p4, p5, rest);
		}
	}
}
