using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Collections
{
	/// <summary>
	///     Generic container for holding types
	/// </summary>
	public class TypedContainer<TEntryType> where TEntryType : class
	{
		#region Fields

		/// <summary>
		/// Keyed by each entry's exact runtime type, so the container holds at most one entry per
		/// concrete type.
		/// </summary>
		private readonly Dictionary<Type, TEntryType> _entries = new Dictionary<Type, TEntryType>();

		#endregion

		#region C'tor

		/// <summary>
		///     Initializes a new instance of the <see cref="TypedContainer{TEntryType}" /> class.
		/// </summary>
		/// <param name="entries">The entries to add.</param>
		public TypedContainer(TEntryType[] entries)
		{
			foreach (var entry in entries)
			{
				AddEntry(entry);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		///     A private method to add an entry. This is used for constructing because Get has a constraint we don't need here.
		/// </summary>
		/// <param name="entry">The entry to add.</param>
		private void AddEntry(TEntryType entry)
		{
			// Dictionary.Add throws ArgumentException when two entries share a runtime type, and a
			// null entry throws at GetType.
			_entries.Add(entry.GetType(), entry);
		}

		/// <summary>
		/// Returns a stored entry.
		/// </summary>
		/// <typeparam name="TLookup">The entry to find of Type <see cref="TEntryType"/>.</typeparam>
		/// <returns>If found, returns the stored entry.</returns>
		public TLookup Get<TLookup>() where TLookup : class, TEntryType
		{
			var requestedType = typeof(TLookup);
			// The lookup matches the exact type only. Asking for a base class or interface throws
			// KeyNotFoundException rather than returning null.
			var requestedTypedInstance = _entries[requestedType] as TLookup;
			return requestedTypedInstance;
		}

		#endregion
	}
}
