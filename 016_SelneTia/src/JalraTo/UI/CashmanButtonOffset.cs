/*
 * Shifts a set of RectTransforms by a fixed offset and puts them back, for example while a button
 * is held. Initialize must be called first with the objects, then SaveObjectPositions records
 * their anchored positions, and OffsetObjectPositions and RevertObjectPositions apply or undo the
 * shift against those saved values. Until Initialize succeeds, _objectCount is 0 and every loop
 * does nothing.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class CashmanButtonOffset
    {
        public bool EnableTextOffSet;
        public Vector2 Offset = new Vector2(0f, -10f);

        private RectTransform[] _objectsToOffset;
        private int _objectCount;
        private RectTransform[] _offsetObjects;
        private Vector2[] _originalPositions;

        private bool IsValid
        {
            get { return EnableTextOffSet && _objectsToOffset != null && _objectsToOffset.Any(); }
        }

        public void Initialize(RectTransform[] objectsToOffset)
        {
            // A null or empty array leaves earlier state as it was.
            if (objectsToOffset == null || (objectsToOffset != null && objectsToOffset.Length == 0))
            {
                UnityEngine.Debug.LogWarning("Child Rectransforms are null or empty");
                return;
            }
            _objectsToOffset = objectsToOffset;
            _objectCount = _objectsToOffset.Length;
            // Both arrays run parallel to the input, one slot per object, indexed the same way.
            _offsetObjects = new RectTransform[_objectCount];
            _originalPositions = new Vector2[_objectCount];
        }

        public void SaveObjectPositions()
        {
            // Call again after the objects are moved by other code; the offset and revert steps
            // work from these saved values, not from current positions.
            for (var i = 0; i < _objectCount; i++)
            {
                if (_objectsToOffset[i] == null)
                {
                    UnityEngine.Debug.LogWarning("You're trying to access a button component with null refence");
                    continue;
                }
                _offsetObjects[i] = _objectsToOffset[i];
                _originalPositions[i] = _objectsToOffset[i].anchoredPosition;
            }
        }

        public void OffsetObjectPositions()
        {
            for (var i = 0; i < _objectCount; i++)
            {
                if (_objectsToOffset[i] == null)
                {
                    UnityEngine.Debug.LogWarning("You're trying to access a button component with null refence");
                    continue;
                }
                // Example: a saved position of (5, 20) with the default Offset of (0, -10) becomes
                // (5, 10).
                _offsetObjects[i].anchoredPosition = _originalPositions[i] + Offset;
            }
        }

        public void RevertObjectPositions()
        {
            for (var i = 0; i < _objectCount; i++)
            {
                if (_objectsToOffset[i] == null)
                {
                    UnityEngine.Debug.LogWarning("You're trying to access a button component with null refence");
                    continue;
                }
                _offsetObjects[i].anchoredPosition = _originalPositions[i];
            }
        }
    }
}
