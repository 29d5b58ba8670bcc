/*
 * ScriptableObject base that answers audio queries by key from an inspector-edited list, through a
 * dictionary built from that list. The dictionary is built in OnEnable during play, or by
 * CheckInit on the first query otherwise, and this code never rebuilds it afterwards.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.Assertions;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
    public abstract class
        BaseCashmanSlotAudioSettings<T, U> : ScriptableObject where U : BaseCashmanSlotAudioData<T>
    {
        private Dictionary<T, U> _lookupDictionary;

        [SerializeField]
        protected List<U> _editorList = new List<U>();

        private void OnEnable()
        {
            if (Application.isPlaying && _lookupDictionary == null)
            {
                CreateQuickLookup();
            }
        }

        private void CheckInit()
        {
            if (_lookupDictionary == null)
            {
                CreateQuickLookup();
            }
        }

        private void CreateQuickLookup()
        {
            _lookupDictionary = new Dictionary<T, U>();
            // Dictionary.Add throws ArgumentException on a duplicate key, so two entries with the
            // same type stop the build.
            for (var i = 0; i < _editorList.Count; i++)
            {
                _lookupDictionary.Add(_editorList[i].GetLookupTypeValue, _editorList[i]);
            }
        }

        public float GetVolumeForCarouselPercentage(T forType, float perc)
        {
            CheckInit();
            if (_lookupDictionary.TryGetValue(forType, out var result))
            {
                var volumeRange = result.VolumeRange;
                // Example: a range of (0.2, 1.0) and a curve value of 0.5 give 0.6. Mathf.Lerp
                // clamps the curve value to 0..1, so the result stays inside the range.
                return Mathf.Lerp(volumeRange[0], result.VolumeRange[1], result.VolumeCurve.Evaluate(perc));
            }
            else
            {
                Log.Warn(this, "No audio setting data defined in editor for type: " + forType.ToString());
                return 0;
            }
        }

        public U TryAndGetData(T forType)
        {
            CheckInit();
            // A key with no entry yields null, and unlike the volume query nothing is logged.
            U result = null;
            _lookupDictionary.TryGetValue(forType, out result);
            return result;
        }
    }
}
