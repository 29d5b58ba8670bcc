using System;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.JalraTo.Mvp.Localization;

using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    /// <summary>
    /// One translated text: its key and the field it goes to. The TextMeshPro and UI Text kinds
    /// override SetText for their own field and set the type tag LocaleEntryDatabase sorts by.
    /// </summary>
    [Serializable]
    public class LocaleEntry : ILocaleEntry
    {
        public TranslationKeys Key;
        public Text TextField;
        public LocaleEntryType type = LocaleEntryType.Text;

        public virtual void SetText(string text)
        {
            TextField.text = text;
        }
    }

    public class LocaleView : SelneTia.Framework.Mvp.BasicViewBehaviour
    {
        public List<LocaleEntry> Entries;

        /// <summary>
        /// Every entry needs a TextField; a null one throws and the remaining entries stay
        /// untranslated.
        /// </summary>
        void Awake()
        {
            for (int i = 0; i < Entries.Count; i++)
            {
                
                // Cast to Enum because Translate takes the key as a plain enum value.
                Entries [i].TextField.text = Translate ( (Enum)Entries [i].Key );
            }
        }
    }
}
