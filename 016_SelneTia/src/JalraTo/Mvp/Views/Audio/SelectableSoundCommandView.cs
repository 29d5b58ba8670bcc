/*
 * Runs a serialized sound command when the object is clicked, but only while the required
 * Selectable is interactable. Awake hands the command its model references from the locator, so
 * clicks are expected only after Awake has run.
 */
#region

using SelneTia.JalraTo.Core.SerializedCommands;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace SelneTia.JalraTo.Mvp.Views.Audio
{
    [RequireComponent(typeof (Selectable))]
    public class SelectableSoundCommandView : BasicViewBehaviour, IPointerClickHandler
    {
        private Selectable _selectable;

        [SerializeField]
        private SoundSerializedCommand _soundCommand = new SoundSerializedCommand();
        
        public SoundSerializedCommand SoundCommand
        {
            get { return _soundCommand; }
        }

        private Selectable Selectable
        {
            // Looked up on first use, then cached.
            get { return _selectable ?? (_selectable = GetComponent<Selectable>()); }
        }

        private void Awake()
        {
            _soundCommand.SetModelsReferences(Locator);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Selectable.interactable)
            {
                _soundCommand.Execute();
            }
        }
    }
}
