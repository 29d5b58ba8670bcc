/*
 * Builds a fill bar from three images laid out by this layout group: a start cap, a center piece
 * and an end cap. FillAmount is spread over the images by their pixel sizes along the fill axis,
 * so the caps and center fill one after another. Changes mark the group dirty, and LateUpdate then
 * runs Refresh, which sets the layout up again, recomputes sizes and fill values and forces an
 * immediate layout rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using SelneTia.JalraTo.Core.Extensions;

namespace SelneTia.JalraTo.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class FilledImageLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		#region Enums

		public enum Direction
		{
			Horizontal,
			Vertical
		}

		#endregion
		#region Serialized Fields

		[SerializeField]
		private UnityEngine.UI.Image[] _images = new UnityEngine.UI.Image[SubImageCount];

		[SerializeField]
		private Direction _fillDirection;

		[SerializeField, Range(0f, 1f)]
		private float _fillAmount;

		[SerializeField]
		private Image.OriginHorizontal _originHorizontal;

		[SerializeField]
		private Image.OriginVertical _originVertical;

		[SerializeField]
		private string _assignmentWarning = string.Empty;

		#endregion

		#region Private Fields

		private bool _isValid;
		/// <summary>
		/// Starts dirty so the first LateUpdate refreshes as well.
		/// </summary>
		private bool _isDirty = true;
		private float[] _sizes;
		private float _totalPixels;

		private const string SpriteOrderWarning = "Hierarchy Error: Sprite Sibling order is wrong!";

		#endregion

		#region Public Variables

		public const int SubImageCount = 3;

		#endregion

		#region Properties

		public bool IsHorizontal
		{
			get
			{
				return _fillDirection == Direction.Horizontal;
			}
		}

		private int FillDirectionAxisIndex
		{
			get
			{
				// Uses the enum's order: Horizontal gives 0 (x) and Vertical gives 1 (y), used as
				// an index into sizes.
				return (int)_fillDirection;
			}
		}

		public float FillAmount
		{
			get { return _fillAmount; }
			set
			{
				_fillAmount = value;
				_isDirty = true;
			}
		}

		private bool AreComponentsAssigned
		{
			get
			{
				// Reading this resets _isValid and _assignmentWarning before checking again.
				_isValid = true;
				_assignmentWarning = string.Empty;
				if (_images.Any(image => image == null))
				{
					_isValid = false;
				}
				else
				{
					// Check z-order
					for (int i = 0; i < _images.Length - 1; ++i)
					{
						// The images must sit in ascending sibling order, which is the order the
						// layout group places them in.
						if (_images[i].transform.GetSiblingIndex() > _images[i + 1].transform.GetSiblingIndex())
						{
							_isValid = false;
							AddToWarningString(SpriteOrderWarning);
							break;
						}
					}
				}

				// Check sprite assignments
				if (_images.Any(image => image != null && image.sprite == null))
				{
					_isValid = false;
				}

				return _isValid;
			}
		}

		#endregion

		#region Private Functions

		private void AddToWarningString(string warning)
		{
			if (string.IsNullOrEmpty(_assignmentWarning))
			{
				_assignmentWarning = warning;
			}
			else
			{
				// Later warnings are appended after a comma and a line break.
				_assignmentWarning = $"{ _assignmentWarning },\n{ warning }";
			}
		}

		protected override void Awake()
		{
			base.Awake();
			Refresh();
		}

		private void DoComponentSetup()
		{
			SetupLayoutGroup();
			SetupImages();
		}

		private void SetupLayoutGroup()
		{
			// start layout group settings;
			childControlHeight = true;
			childControlWidth = true;
			childForceExpandHeight = false;
			childForceExpandWidth = false;

			// mark dirty
			_isDirty = true;
		}

		/// <summary>
		/// Sets up the internal images that make up the filled bar.
		/// </summary>
		private void SetupImages()
		{
			SetupImageObject(_images[0], false);
			// Only index 1 is treated as the center piece.
			SetupImageObject(_images[1], true);
			SetupImageObject(_images[2], false);

			// mark dirty
			_isDirty = true;
		}

		private void RecalculateElementSizes()
		{
			_sizes = new float[SubImageCount];
			for (int i = 0; i < SubImageCount; ++i)
			{
				_sizes[i] = GetElementDimensionSize(i);
			}
			_totalPixels = _sizes.Sum();
		}

		private float GetElementDimensionSize(int index)
		{
			Image image = _images[index];
			if (image == null)
			{
				return 0f;
			}
			if (image.sprite == null)
			{
				return 0f;
			}

			// Caps are measured by their sprite's size, while the center is measured by its
			// current laid-out rect.
			var spriteRect = index == 1 ? _images[index].GetComponent<RectTransform>().rect : image.sprite.rect;
			return spriteRect.size[FillDirectionAxisIndex];
		}

		/// <summary>
		/// Assigns the Layout Element for each sprite code since Layout Groups control position/scale.
		/// This needs to be changed depending on the layout group direction.
		/// </summary>
		private void SetupLayoutElement(Image image, bool isCenter)
		{
			// Caps get a fixed size along the fill axis equal to their sprite and no limit across
			// it; the center gets no fixed size and a flexible weight of 1 along the fill axis, so
			// it takes the remaining space.
			LayoutElement layoutElement = image.EnsureComponent<LayoutElement>();
			if (image.sprite != null)
			{
				Vector2 size = image.sprite.rect.size;
				float dimensionSize = size[FillDirectionAxisIndex];

				if (!isCenter)
				{
					if (layoutElement == null)
					{
						UnityEngine.Debug.LogWarning("Missing Layout Element");
						return;
					}

					if (IsHorizontal)
					{
						SetLayoutElementWidth(layoutElement, dimensionSize);
						SetLayoutElementHeight(layoutElement, -1f);
					}
					else
					{
						SetLayoutElementHeight(layoutElement, dimensionSize);
						SetLayoutElementWidth(layoutElement, -1f);
					}
				}
				else
				{
					// Expand for the other direction
					SetLayoutElementHeight(layoutElement, -1f);
					SetLayoutElementWidth(layoutElement, -1f);
					layoutElement.flexibleWidth = IsHorizontal ? 1 : -1;
					layoutElement.flexibleHeight = IsHorizontal ? -1 : 1;
				}
			}
		}

		private static void SetLayoutElementWidth(LayoutElement layoutElement, float limit)
		{
			// A size of zero or more is fixed with no flexibility; a negative one sets all three
			// values to -1, which LayoutElement treats as unset.
			layoutElement.minWidth = limit;
			layoutElement.preferredWidth = limit;
			layoutElement.flexibleWidth = limit < 0f ? -1 : 0;
		}

		private static void SetLayoutElementHeight(LayoutElement layoutElement, float limit)
		{
			layoutElement.minHeight = limit;
			layoutElement.preferredHeight = limit;
			layoutElement.flexibleHeight = limit < 0 ? -1 : 0;
		}

		/// <summary>
		/// This is the bulk of the image scaling. Sets the fill amount of each image based on total pixels.
		/// </summary>
		private void UpdateFillAmount(bool isValidation)
		{

			// Leaves fill values unchanged while any image or sprite is missing or the order is
			// wrong.
			if (!AreComponentsAssigned)
			{
				return;
			}

			// refresh element sizes
			if (isValidation || _sizes == null)
			{
				RecalculateElementSizes();
			}

			// Example: sizes 10, 80 and 10 with FillAmount 0.5 give 50 pixels; the first cap fills
			// to 1, the center to 40/80 = 0.5, and the end cap to 0.
			float pixels = _totalPixels * FillAmount;
			float previousSize = 0f;

			bool isRightToLeftHorizontalFill = IsHorizontal && _originHorizontal == Image.OriginHorizontal.Right;
			bool isBottomvVertical = !IsHorizontal && _originVertical == Image.OriginVertical.Bottom;
			bool isBottomToTop = isRightToLeftHorizontalFill  || isBottomvVertical;

			List<int> imageSequence = Enumerable.Range(0, SubImageCount).ToList();
			// A right or bottom origin walks the images from the last one back, so filling starts
			// at the other end.
			if (isBottomToTop)
			{
				imageSequence.Reverse();
			}
			for (int i = 0; i < _images.Length; ++i)
			{
				var imageIndex = imageSequence[i];
				float value = pixels - previousSize;
				value =  Mathf.Clamp01(value/_sizes[imageIndex]);
				_images[imageIndex].fillAmount = value;
				previousSize += _sizes[imageIndex];
			}
		}

		private void Refresh()
		{
			DoComponentSetup();
			UpdateFillAmount(true);
			// Rebuilding at once applies the new layout element sizes in the same frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
		}

		#endregion

		#region Virtual Functions

		/// <summary>
		/// Replaces the sprites that make up the skin.
		/// </summary>
		public void ReplaceSprites(Sprite capStart, Sprite fill, Sprite capEnd)
		{
			// Index 0 takes capStart, 1 fill and 2 capEnd; any index past 2 is set to null.
			for (int i = 0; i < _images.Length; ++i)
			{
				if (_images[i] == null)
				{
					continue;
				}

				Sprite spriteToAssign = null;

				switch (i)
				{
					case 0:
						spriteToAssign = capStart;
						break;
					case 1:
						spriteToAssign = fill;
						break;
					case 2:
						spriteToAssign = capEnd;
						break;
				}
				_images[i].sprite = spriteToAssign;
			}

			RecalculateElementSizes();
			_isDirty = true;
		}

		#endregion

		#region Unity Functions
		public override void CalculateLayoutInputHorizontal()
		{
			// The base call gathers the child list that both axes then use.
			base.CalculateLayoutInputHorizontal();
			// Passing !IsHorizontal as the vertical flag lays the children out along the fill
			// direction.
			CalcAlongAxis(0, !IsHorizontal);
		}

		public override void CalculateLayoutInputVertical()
		{
			CalcAlongAxis(1, !IsHorizontal);
		}

		public override void SetLayoutHorizontal()
		{
			SetChildrenAlongAxis(0, !IsHorizontal);
		}

		public override void SetLayoutVertical()
		{
			SetChildrenAlongAxis(1, !IsHorizontal);
		}

		private void LateUpdate()
		{
			if (_isDirty)
			{
				Refresh();
				// Refresh sets the dirty flag again through its setup steps, so it must be cleared
				// afterwards or the refresh would repeat every frame.
				_isDirty = false;
			}
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			// These changes can alter the center's laid-out size, so sizes are recalculated before
			// the next refresh.
			RecalculateElementSizes();
			_isDirty = true;
		}

		protected override void OnDidApplyAnimationProperties()
		{
			base.OnDidApplyAnimationProperties();
			RecalculateElementSizes();
			_isDirty = true;
		}

		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();
			RecalculateElementSizes();
			_isDirty = true;
		}

		protected override void OnTransformChildrenChanged()
		{
			base.OnTransformChildrenChanged();
			_isDirty = true;
		}
		#endregion
	}
}
