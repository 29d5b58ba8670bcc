/*
 * Holds a set's sprite paths, speech bubble anchor and character offset data, and exposes them to
 * views. AssetPaths joins the item, character and background paths into one sequence for whatever
 * loads a configuration's assets. ApplyRectTransformData pushes the stored layout onto the
 * character and speech bubble transforms that are passed in.
 */
using System.Collections.Generic;
using System.Linq;
using JalraTo.Data.Editor.Serializable;
using SelneTia.JalraTo.Data.Assets;
using UnityEngine;

#pragma warning disable 0649

namespace SelneTia.JalraTo.Data.Collectables.Sets
{
	[CreateAssetMenu(fileName = "SetConfiguration",
		menuName = "SelneTia/Collectables/Data/Set Configuration")]
	public class SetViewConfiguration : AbstractViewConfiguration, ISetViewConfiguration
	{
		[BundledAssetPath(typeof(Sprite))] [SerializeField]
		private List<string> _itemAssetPaths;

		[BundledAssetPath(typeof(Sprite))] [SerializeField]
		private string _backgroundAssetPath;

		[BundledAssetPath(typeof(Sprite))] [SerializeField]
		private string _characterAssetPath;

		[SerializeField] private float _speechBubbleAnchorX;
		[SerializeField] private float _speechBubbleAnchorY;
		[SerializeField] private bool _hasCharacterOffset;

		/// <summary>
		/// Hidden from the inspector and reached only through IsCharacterOffsetInitialized and
		/// ApplyRectTransformData.
		/// </summary>
		[SerializeField, HideInInspector] private RectTransformData _characterRectTransformData;
		private IEnumerable<string> _allAssets;

		public IEnumerable<string> ItemAssetPaths => _itemAssetPaths;

		public string ItemAssetPath(int index)
		{
			return _itemAssetPaths[index];
		}

		public string BackgroundAssetPath => _backgroundAssetPath;
		public string CharacterAssetPath => _characterAssetPath;
		public bool IsCharacterOffsetInitialized => _characterRectTransformData.IsInitialized;

		public bool HasCharacterOffset
		{
			get => _hasCharacterOffset;
			set
			{
				_hasCharacterOffset = value;
			}
		}

		/// <summary>
		/// Either transform may be null and is then skipped; the character transform is also
		/// skipped while HasCharacterOffset is false.
		/// </summary>
		public void ApplyRectTransformData(RectTransform characterRectTransform, RectTransform speechBubbleRectTransform)
		{
			if (characterRectTransform != null && _hasCharacterOffset)
			{
				_characterRectTransformData.SetInformation(characterRectTransform);
			}

			if (speechBubbleRectTransform != null)
			{
				// Sets both the minimum and maximum anchors to the stored point, so the
				// bubble is pinned at that anchor.
				speechBubbleRectTransform.anchorMin =
					new Vector2(_speechBubbleAnchorX, _speechBubbleAnchorY);
				speechBubbleRectTransform.anchorMax = new Vector2(_speechBubbleAnchorX, _speechBubbleAnchorY);
			}
		}

		/// <summary>
		/// Built on first read and then reused. The array keeps the character and background paths
		/// as they were at that moment, while the item list is read again on each enumeration. The
		/// order is items, then character, then background.
		/// </summary>
		public override IEnumerable<string> AssetPaths =>
			_allAssets ?? (_allAssets = _itemAssetPaths.Concat(new[] {_characterAssetPath, _backgroundAssetPath}));


		public float SpeechBubbleAnchorX
		{
			get => _speechBubbleAnchorX;
			set => _speechBubbleAnchorX = value;
		}

		public float SpeechBubbleAnchorY
		{
			get => _speechBubbleAnchorY;
			set => _speechBubbleAnchorY = value;
		}
	}
}
