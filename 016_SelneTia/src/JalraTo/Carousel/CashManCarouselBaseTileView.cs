/*
 * Base for tile views that carries a tile type and two helpers. Each helper fills a reference only
 * while it is still empty: one finds a child GameObject by path, the other creates and initializes
 * a RectTransformData.
 */
using System;
using UnityEngine;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Data;
using SelneTia.CyleBex.Core.Logging;


namespace SelneTia.JalraTo.Carousel
{
	[ExecuteInEditMode]
	public abstract class CashManCarouselBaseTileView : CarouselTileView
	{
		public enum TileType
		{
			Game,
		}
		/// <summary>
		/// Never assigned here, so it stays Game, the enum's only and default value.
		/// </summary>
		protected TileType						_type;
		public TileType Type
		{
			get { return _type; }
		}

		protected void CheckReference(string path, ref GameObject obj)
		{
			if(obj == null)
			{
				Transform tempObj = this.Transform.FindChild(path);
				if(tempObj != null)
				{
					obj = tempObj.gameObject;
				}
			}
		}
		
		protected RectTransformData GetRectTransformData(ref RectTransformData _transformData, RectTransform fromOriginalTransform)
		{
			if (_transformData == null)
			{
				_transformData = new RectTransformData();
			}
			// Data that is already initialized is not read again, so later changes to the
			// transform are not captured.
			if(!_transformData.IsInitialized)
			{
				_transformData.GetInformation(fromOriginalTransform);
			}
			return _transformData;
		}
}
}
