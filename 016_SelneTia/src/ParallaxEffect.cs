/*
 * Shifts a group of UI rects sideways as a reference rect moves across the main camera's viewport.
 * The first UpdateParallax call only records each element's starting offsets. Later calls find the
 * reference's viewport centre and, when it has moved, offset every element from its recorded start
 * by a mapped amount times that element's speed. In play mode Update drives this every frame; in
 * edit mode it runs only when UpdateParallax is called.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ParallaxEffect : MonoBehaviour {

	[SerializeField]
	private RectTransform _parallaxRectReference;

	[SerializeField]
	private ParallaxGroup _parallaxGroup;

	private Vector2 _oldPointReference;
	private bool _parallaxIsInitialized;

	private void Update() {
		if (Application.isPlaying)
			UpdateParallax();
	}

	public void UpdateParallax()
	{
		// The first call records the offsets and moves nothing that frame.
		if(_parallaxIsInitialized)
		{
			var viewportPointReference = GetPointReferenceOnViewportSpace(_parallaxRectReference);
			// Skipped when the point is unchanged, so a still reference costs only the lookup.
			if (viewportPointReference != _oldPointReference)
				_parallaxGroup.DoParallaxEffect(viewportPointReference);
			_oldPointReference = viewportPointReference;
		}
		else
		{
			_parallaxIsInitialized = true;
			InitializeParallaxGroup();
		}
	}

	/// <summary>
	/// Reused buffers, so the per-frame lookup allocates no arrays.
	/// </summary>
	private Vector3[] corners = new Vector3[4];
	private Vector2 screenPoint;
	private Vector2 GetPointReferenceOnViewportSpace(RectTransform rect) {
		rect.GetWorldCorners(corners);
		// Corners 0 and 2 are bottom-left and top-right, so their midpoint is the rect's centre.
		screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, (corners[0] + corners[2]) * 0.5f);
		return (Vector2)Camera.main.ScreenToViewportPoint(screenPoint);
	}

	public void InitializeParallaxGroup()
	{
		var elements = _parallaxGroup.ParallaxElements;
		foreach (var element in elements)
		{
			element.BakeInitialOffSet();
		}
	}
	
	[System.Serializable]
	private class ParallaxGroup
	{
		[SerializeField]
		private List<ParallaxElement> _parallaxElements;
		[SerializeField]
		private Vector2 _maxMinParallaxMovement;
		[SerializeField]
		private Vector2 _clipingMinMaxParallax;

		public Vector2 MaxMinParallaxMovement
		{
			get{ return _maxMinParallaxMovement; }
			set{ _maxMinParallaxMovement = value; }
		}

		public Vector2 ClipingMinMaxParallax
		{
			get{ return _clipingMinMaxParallax; }
			set{ _clipingMinMaxParallax = value; }
		}

		public IEnumerable<ParallaxElement> ParallaxElements
		{
			get { return _parallaxElements;  }
		}

		public void DoParallaxEffect(Vector2 viewportPointReference)
		{
			foreach (var element in ParallaxElements)
			{
				// Maps the reference's horizontal distance from the viewport centre, linearly and
				// unclamped. With clip (-0.5, 0.5) and movement (-100, 100), x = 0.75 gives 0.25,
				// which maps to 50.
				float mapedValue = Map(ClipingMinMaxParallax.x, ClipingMinMaxParallax.y, MaxMinParallaxMovement.x, MaxMinParallaxMovement.y,  (viewportPointReference.x - 0.5f));

				if (element.ParallaxElementRect == null)
					continue;

				// Both offsets shift by the same amount, so the element moves without changing
				// size.
				element.ParallaxElementRect.offsetMax = (element.InitialOffsetMax + Vector2.right * mapedValue * element.ParallaxSpeed);
				element.ParallaxElementRect.offsetMin = (element.InitialOffsetMin + Vector2.right * mapedValue * element.ParallaxSpeed);
			}
		}

		/// <summary>
		/// Maps value from the from2..to2 range onto the from..to range.
		/// </summary>
		private float Map(float from2, float to2, float from, float to, float value)
		{
			return (to - from) * ((value - from2) / (to2 - from2)) + from;
		}
	}

	[System.Serializable]
	private class ParallaxElement
	{
		[SerializeField]
		private RectTransform _parallaxElementRect;
		private Vector2 _initialOffsetMax;
		private Vector2 _initialOffsetMin;
		[SerializeField]
		private float _parallaxSpeed = 1;

		public Vector2 InitialOffsetMax
		{
			get { return _initialOffsetMax; }
			set { _initialOffsetMax = value; }
		}

		public Vector2 InitialOffsetMin
		{
			get { return _initialOffsetMin; }
			set { _initialOffsetMin = value; }
		}

		public RectTransform ParallaxElementRect
		{
			get { return _parallaxElementRect;  }
			set { _parallaxElementRect = value; }
		}

		public float ParallaxSpeed
		{
			get { return _parallaxSpeed; }
			set { _parallaxSpeed = value; }
		}

		/// <summary>
		/// Rects left null are skipped here and again when moving.
		/// </summary>
		public void BakeInitialOffSet()
		{
			if(_parallaxElementRect != null)
			{
				_initialOffsetMax = _parallaxElementRect.offsetMax;
				_initialOffsetMin = _parallaxElementRect.offsetMin;
			}
		}
	}
}
