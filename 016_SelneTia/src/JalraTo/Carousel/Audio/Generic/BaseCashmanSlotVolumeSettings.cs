/*
 * Asset that holds a serialized list of volume entries and turns a key plus a percentage into a
 * volume. The list is copied into a dictionary on enable in play mode, or on the first lookup
 * otherwise. Lookups then read the matching entry.
 */
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using System.Collections.Generic;

using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	public abstract class BaseCashmanSlotVolumeSettings<T,U> : ScriptableObject 
		where U : BaseCashmanSlotVolumeData<T>
	{
		/// <summary>
		/// Not serialized; once built, it is never rebuilt, so later edits to the list are not
		/// reflected.
		/// </summary>
		Dictionary<T, U>			_lookupDictionary; //quick lookup based on type

		[SerializeField]
		List<U>						_editorList = new List<U>();

		void OnEnable()
		{
			if (Application.isPlaying && _lookupDictionary == null)
			{
				CreateQuickLookup();
			}
		}
		
		void CheckInit()
		{
			if(_lookupDictionary == null)
			{
				CreateQuickLookup();
			}
		}
		
		void CreateQuickLookup()
		{
			_lookupDictionary = new Dictionary<T, U>();
			for (int i = 0; i < _editorList.Count; i++)
			{
				// Dictionary.Add throws on a duplicate key, so two entries with the same type make
				// the build fail.
				_lookupDictionary.Add(_editorList[i].GetLookupTypeValue, _editorList[i]);
			}
		}
		
		public float GetVolumeForCarouselPercentage(T forType, float perc)
		{
			CheckInit();

			U setting;
			if(_lookupDictionary.TryGetValue(forType, out setting))
			{
				// The curve value is the lerp factor, and Lerp clamps it to 0–1. For example, a
				// range of (0.2, 0.8) with a curve value of 0.5 gives 0.5.
				return Mathf.Lerp(setting.VolumeRange[0], setting.VolumeRange[1], setting.VolumeCurve.Evaluate(perc));
			}
			else
			{
				Log.Warn(this, "No audio setting data defined in editor for type: " + forType.ToString());
				return 0f;
			}
		}
		
		public bool TryAndGetData(T forType, out IBaseCarouselSlotVolumeData outData)
		{
			CheckInit();
			U setting;
			bool wasFound = _lookupDictionary.TryGetValue(forType, out setting);
			// outData is null when the type is not found.
			outData = setting;
			return wasFound;
		}
	}
}
