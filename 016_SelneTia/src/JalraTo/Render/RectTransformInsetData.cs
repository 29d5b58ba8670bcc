using System;
using UnityEngine;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Util;

namespace SelneTia.JalraTo.Render
{	
	/// <summary>
	/// One RectTransform and the four edge insets, in local units, that are added on top of its
	/// original offsets.
	/// </summary>
	[Serializable]
	public class RectTransformInsetData
	{
		[SerializeField]
		private RectTransform _rectTransforms;

		[SerializeField]
		private float _leftInset = 0;

		[SerializeField]
		private float _rightInset = 0;

		[SerializeField]
		private float _upInset = 0;

		[SerializeField]
		private float _downInset = 0;

		private Vector2 _originalOffsetMin;
		private Vector2 _originalOffsetMax;

		public Vector3[] GetPivotPoints()
		{
			var corners = new Vector3[4];
			if(_rectTransforms != null)
			{
				//Get the pivot points in the world
				_rectTransforms.GetWorldCorners(corners);

				//Multiply the insets by the ratio between the screen and the rect transform
				// The world-space size divided by the local rect size gives the world units per
				// local unit, e.g. a 2 world-unit wide rect of 400 local width gives 0.005.
				var width = Mathf.Abs(corners[0].x - corners[3].x);
				var height = Mathf.Abs(corners[1].y - corners[0].y);
				var horizontalRatio = width / _rectTransforms.rect.width;
				var vertivalRatio = height / _rectTransforms.rect.height;
				// The larger axis ratio is used for both axes, so non-uniform scaling uses one
				// factor for all four edges.
				var ratioBetweenScreenAndRectTransform = Mathf.Max(horizontalRatio, vertivalRatio);

				//Apply size to corners
				corners[0] = corners[0] + new Vector3(_leftInset * ratioBetweenScreenAndRectTransform, _downInset * ratioBetweenScreenAndRectTransform, 0);
				corners[1] = corners[1] + new Vector3(_leftInset * ratioBetweenScreenAndRectTransform, -_upInset * ratioBetweenScreenAndRectTransform, 0);
				corners[2] = corners[2] + new Vector3(-_rightInset * ratioBetweenScreenAndRectTransform, -_upInset * ratioBetweenScreenAndRectTransform, 0);
				corners[3] = corners[3] + new Vector3(-_rightInset * ratioBetweenScreenAndRectTransform, _downInset  * ratioBetweenScreenAndRectTransform, 0);
			}
			return corners;
		}

		public void Initialize()
		{
			// Throws if _rectTransforms is unassigned, unlike GetPivotPoints and ApplyChanges
			// which check for null.
			_originalOffsetMin = _rectTransforms.offsetMin;
			_originalOffsetMax = _rectTransforms.offsetMax;
		}

		public void ApplyChanges()
		{
			if(_rectTransforms != null)
			{
				// Left and down move offsetMin inward (positive), right and up move offsetMax
				// inward (negative), e.g. a left inset of 10 shifts the left edge 10 units right.
				var minInset = new Vector2(_leftInset, _downInset);
				var maxInset = new Vector2(-_rightInset, -_upInset);
				// The inset is always added to the stored originals, so applying it repeatedly
				// gives the same result rather than accumulating.
				_rectTransforms.offsetMin = _originalOffsetMin + minInset;
				_rectTransforms.offsetMax = _originalOffsetMax + maxInset;
			}
		}
	}
}
