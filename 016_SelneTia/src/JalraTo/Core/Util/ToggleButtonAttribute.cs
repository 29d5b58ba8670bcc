/*
 * PropertyAttribute carrying one flag, IsInteractableInEditMode, which is fixed at construction
 * and defaults to true. Unlike the path attributes, it has no AttributeUsage restriction.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util {
    public class ToggleButtonAttribute : PropertyAttribute
    {
        private readonly bool _isInteractableInEditMode;

        public ToggleButtonAttribute(bool isInteractableInEditMode = true)
        {
            _isInteractableInEditMode = isInteractableInEditMode;
        }

        public bool IsInteractableInEditMode
        {
            get { return _isInteractableInEditMode; }
        }
    }
}
