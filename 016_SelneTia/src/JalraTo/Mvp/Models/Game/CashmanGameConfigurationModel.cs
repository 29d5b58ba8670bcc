/*
 * Computes the on-screen rectangle a game canvas occupies in landscape and in portrait. It uses
 * the screen's longer and shorter sides and applies the given offsets, extra iPhone X insets, and
 * a scaled top-bar reserve in portrait.
 */
using System.Linq;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Impl;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Game {
    public class CashmanGameConfigurationModel : GameConfigurationModel {
        /// <summary>
        /// Screen units reserved above a portrait game, multiplied by canvasScaleFactor in
        /// CreatePortraitCanvas.
        /// </summary>
        public const int portraitTopBarOffset = 370;

		public override Rect CreateLandscapeCanvas(float canvasScaleFactor, float gameXOffset, float gameYOffset) {
			// Width is the longer screen side and height the shorter, whatever the device's
			// current orientation.
			int w = Mathf.Max(Screen.width, Screen.height);
			int h = Mathf.Min(Screen.width, Screen.height);

			int yOffsetTop = (int)gameYOffset;
			int yOffsetBottom = -(int)gameYOffset;
			int xOffsetLeft = -(int)gameXOffset;
			int xOffsetRight = (int)gameXOffset;

			if (DeviceInfo.IsIphoneX) {
				// iPhoneX has a stupid top bar to compensate for.  Humor it.
				yOffsetTop = yOffsetTop + 32;
				xOffsetLeft = xOffsetLeft + 130;
				xOffsetRight = xOffsetRight + 130;
				yOffsetBottom = yOffsetBottom + 58;
			}

			// Example: a 1920x1080 screen with zero offsets and no iPhone X gives Rect(0, 0, 1920,
			// 1080).
			Rect canvasRect = new Rect(xOffsetLeft, yOffsetTop, w - xOffsetLeft - xOffsetRight, h - yOffsetTop - yOffsetBottom);

			return canvasRect;
		}

        
        public override Rect CreatePortraitCanvas(float canvasScaleFactor, float gameXOffset, float gameYOffset) {
            int w = Mathf.Min(Screen.width, Screen.height);
            int h = Mathf.Max(Screen.width, Screen.height);

            int yOffsetTop = (int)gameYOffset;
            int yOffsetBottom = -(int)gameYOffset;
            int xOffsetLeft = -(int)gameXOffset;
            int xOffsetRight = (int)gameXOffset;

            if (DeviceInfo.IsIphoneX) {
                // iPhoneX has a stupid top bar to compensate for.  Humor it.
                yOffsetTop = yOffsetTop + 130;
                yOffsetBottom = yOffsetBottom + 130;
            }

            // Example: a 1080x1920 screen, zero offsets, scale 1 and no iPhone X give top 370 and
            // height 1920 - 370 = 1550.
            yOffsetTop += (int)(portraitTopBarOffset * canvasScaleFactor);

            Rect canvasRect = new Rect(xOffsetLeft, yOffsetTop, w - xOffsetLeft - xOffsetRight, h - yOffsetTop - yOffsetBottom);

            return canvasRect;
        }
    }
}
