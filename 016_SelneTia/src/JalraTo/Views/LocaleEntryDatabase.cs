/*
 * Keeps locale entries in two serialized lists, one per text component kind, and exposes one
 * combined list built from them. The combined list is not serialized and is rebuilt whenever an
 * entry is added or removed through this class.
 */
namespace SelneTia.JalraTo.Views {
	#region Usings

	using System.Collections.Generic;
	using UnityEngine;

	#endregion

	[System.Serializable]
	public class LocaleEntryDatabase {
		#region Fields

		/// <summary>
		/// Not serialized, so after loading it starts empty and is filled lazily by Entries.
		/// </summary>
		private List<LocaleEntry> _entries = new List<LocaleEntry>();
		[SerializeField] private List<LocaleEntryTextMeshPro> _entriesTextMeshPro = new List<LocaleEntryTextMeshPro>();
		[SerializeField] private List<LocaleEntryUIText> _entriesUIText = new List<LocaleEntryUIText>();

		#endregion

		#region Properties

		public List<LocaleEntry> Entries {
			get {
				// An empty combined list triggers a refill; if both typed lists are empty it stays
				// empty and is refilled on each access.
				if(_entries.Count == 0) {
					FillList(false);
				}
				return _entries;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// TextMeshPro entries always come before UI Text entries in the combined list.
		/// </summary>
		private void FillList(bool reset = true) {
			if(reset) {
				_entries.Clear();
			}
			FillList(_entriesTextMeshPro);
			FillList(_entriesUIText);
		}

		private void FillList<T>(List<T> elements) where T : LocaleEntry {
			foreach(var select in elements) {
				_entries.Add(select);
			}
		}

		public void Add(LocaleEntry newEntry) {
			// Dispatches on the entry's type field; any other type value adds nothing.
			switch(newEntry.type) {
				case LocaleEntryType.TextMeshPro:
					Add(newEntry as LocaleEntryTextMeshPro);
					break;
				case LocaleEntryType.Text:
					Add(newEntry as LocaleEntryUIText);
					break;
			}
		}

		public void Add(LocaleEntryTextMeshPro newEntry) {
			_entriesTextMeshPro.Add(newEntry);
			FillList();
		}

		public void Add(LocaleEntryUIText newEntry) {
			_entriesUIText.Add(newEntry);
			FillList();
		}

		public void Remove(LocaleEntry newEntry) {
			// Dispatches the same way as Add; other type values remove nothing.
			switch(newEntry.type) {
				case LocaleEntryType.TextMeshPro:
					Remove(newEntry as LocaleEntryTextMeshPro);
					break;
				case LocaleEntryType.Text:
					Remove(newEntry as LocaleEntryUIText);
					break;
			}
		}

		public void Remove(LocaleEntryTextMeshPro newEntry) {
			_entriesTextMeshPro.Remove(newEntry);
			FillList();
		}

		public void Remove(LocaleEntryUIText newEntry) {
			_entriesUIText.Remove(newEntry);
			FillList();
		}

		#endregion
	}
}
