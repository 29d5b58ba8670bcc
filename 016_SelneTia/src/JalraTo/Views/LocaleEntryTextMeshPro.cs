/*
 * A locale entry that writes its text into a TextMeshPro UI field and marks itself with the
 * TextMeshPro type.
 */
namespace SelneTia.JalraTo.Views {
	#region Usings

	using TMPro;

	#endregion

	[System.Serializable]
	public class LocaleEntryTextMeshPro : LocaleEntry {
		#region Fields

		public TextMeshProUGUI TextField;

		#endregion

		#region Constructors

		public LocaleEntryTextMeshPro() {
			// The database uses this type value to file the entry into its TextMeshPro list.
			type = LocaleEntryType.TextMeshPro;
		}

		#endregion

		#region Public Methods

		public override void SetText(string text) {
			TextField.text = text;
		}

		#endregion
	}
}
