/*
 * A locale entry that writes its text into a Unity UI Text field and marks itself with the Text
 * type.
 */
namespace SelneTia.JalraTo.Views {
	#region Usings

	using UnityEngine.UI;

	#endregion

	[System.Serializable]
	public class LocaleEntryUIText : LocaleEntry {
		#region Fields

		public Text TextField;

		#endregion

		#region Constructors

		public LocaleEntryUIText() {
			// The database uses this type value to file the entry into its UI Text list.
			type = LocaleEntryType.Text;
		}

		#endregion

		#region Public Methods

		public override void SetText(string text) {
			TextField.text = text;
		}

		#endregion
	}
}
