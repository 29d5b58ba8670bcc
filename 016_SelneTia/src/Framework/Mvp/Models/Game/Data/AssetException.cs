/*
 * Exception holding a GameAssetError value; no message is passed to the base.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Game.Data
{
	public class AssetException : Exception
	{
		public readonly GameAssetError Error;

		public AssetException(GameAssetError error)
		{
			Error = error;
		}
	}
}
