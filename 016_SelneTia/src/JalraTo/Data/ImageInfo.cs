/*
 * Pairs a sprite with the rect transform layout data stored for it.
 */
using SelneTia.JalraTo.Data;
using UnityEngine;

#pragma warning disable 0649

namespace SelneTia.JalraTo.Data
{
	[System.Serializable]
	public class ImageInfo
	{
		public Sprite Sprite = null;
		public RectTransformData RectTransformData;
	}
}
