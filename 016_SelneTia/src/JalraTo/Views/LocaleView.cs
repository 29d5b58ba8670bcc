using System;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.JalraTo.Mvp.Localization;

using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    [Serializable]
    public class LocaleEntry
    {
        public TranslationKeys Key;
        public Text TextField;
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
