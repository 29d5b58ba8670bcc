/*
 * Sets a TextMeshProUGUI's text once in Awake from the translation for the serialized key. _label
 * must be assigned in the Inspector.
 */
using SelneTia.JalraTo.Mvp.Views;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Localization
{
    public class LocalLabel : BasicViewBehaviour
    {
        [SerializeField]
        private TranslationKeys _key;
        [SerializeField]
        private TextMeshProUGUI _label;
        

        private void Awake()
        {
            _label.text = Translate(_key);
        }
    }
}
