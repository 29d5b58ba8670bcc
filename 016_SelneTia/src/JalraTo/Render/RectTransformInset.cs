/*
 * Applies serialized inset data to rect transforms on Awake, but only when its location mask and
 * orientation setting match the current state. IsValid accepts the Game location while a current
 * game exists and the Lobby location otherwise. It then rejects a landscape setting in portrait
 * and a portrait setting in landscape. Initialize records each entry's original offsets before
 * ApplyChanges adds the insets to them, and OnDrawGizmos outlines each inset area in yellow.
 */
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Util;
using UnityEngine;
using SelneTia.JalraTo.Data;

namespace SelneTia.JalraTo.Render
{	
	public class RectTransformInset : PresenterBehaviour
	{
		public enum Orientation
		{
			Landscape,
			Portait
		}

		[SerializeField] 
		private LocationMask _location;
        [SerializeField]
		private RectTransformInsetData[] _rectTransformInsetData;
        [SerializeField]
		private Orientation _orientation;

		private bool _inizialized;

		public List<KeyValue> CustomData;

		protected LocationMask Location { get { return _location; } }
		/// <summary>
		/// Null when there is no Locator. Otherwise it is whatever the locator returns for the
		/// model.
		/// </summary>
		public ICashmanGameModel GameModel { get { return Locator == null ? null : Locator.Get<ICashmanGameModel>(); } }

		public T GetCustomData<T>(string key)
		{
			// A duplicate key returns its first entry, and a missing key returns default(T).
			// CustomData must not be null.
			var keyValue = CustomData.Where(x => x.Key == key).FirstOrDefault();
			return keyValue == null ? default(T) : keyValue.GetData<T>();
		}

		protected bool IsInGame { get { return GameModel != null && GameModel.HasCurrentGame; } }

		protected bool IsInLandScapeMode
		{
			get
			{
				if(Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
					return true;
				return false;
			}
		}

		protected bool IsInPortaitMode
		{
			get
			{
				if(Screen.orientation == ScreenOrientation.Portrait ||  Screen.orientation == ScreenOrientation.PortraitUpsideDown)
					return true;

				return false;
			}
		}
		 
		public virtual bool IsValid()
		{
			var IsValid = false;
			var isInGame = IsInGame;

			// With both Game and Lobby set, the location check passes in either state. With
			// neither set, IsValid always returns false.
			if(_location.IsActive(GameLocationTypes.Game) && isInGame)
				IsValid = true;

			if(_location.IsActive(GameLocationTypes.Lobby) && !isInGame)
				IsValid = true;

			if(!IsValid)
				return IsValid;

			// Screen orientations outside both sets, such as AutoRotation, reject neither setting,
			// so they pass.
			switch (_orientation)
			{
				case Orientation.Landscape:
					if(IsInPortaitMode)
						IsValid = false;
					break;

				default:
					if(IsInLandScapeMode)
						IsValid = false;
					break;
			}

			return IsValid;
		} 

		void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			if(_rectTransformInsetData != null)
			{
				for(int i = 0; i < _rectTransformInsetData.Length; i++)
				{
					var itemInsetData = _rectTransformInsetData[i];
					if(itemInsetData == null)
						continue;

					var corners = itemInsetData.GetPivotPoints();

					Gizmos.DrawLine(corners[0], corners[1]);
					Gizmos.DrawLine(corners[1], corners[2]);
					Gizmos.DrawLine(corners[2], corners[3]);
					Gizmos.DrawLine(corners[3], corners[0]);
				}
			}
		}

		private void Awake()
		{
			Initialize();
			ApplyChanges();
		}

		private void Initialize()
		{
			// The flag makes repeated calls keep the first recorded offsets. The insets are then
			// always added to the untouched originals.
			if(_inizialized)
				return;

			if(_rectTransformInsetData != null)
			{
				for(int i = 0; i < _rectTransformInsetData.Length; i++)
				{
					var rectTransformInsetData = _rectTransformInsetData[i];
					if(rectTransformInsetData != null)
						rectTransformInsetData.Initialize();
				}
				_inizialized = true;
			}
		}

		public void ApplyChanges()
		{
			// ApplyChanges is public and validates again on every call. Because it adds the insets
			// to the saved originals, repeated calls do not pile up.
			if(!IsValid())
				return;

			if(_rectTransformInsetData != null)
			{
				for(int i = 0; i < _rectTransformInsetData.Length; i++)
				{
					var rectTransformInsetData = _rectTransformInsetData[i];

					if(rectTransformInsetData != null)
						rectTransformInsetData.ApplyChanges();
				}
			}
		}
	}
}
