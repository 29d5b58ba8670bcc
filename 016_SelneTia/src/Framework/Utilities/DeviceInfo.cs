/*
 * Classifies the display as HD, MD or SD from its longer side in pixels and its dpi. It then
 * enables exactly one of three global shader keywords and sets Application.targetFrameRate to 60
 * for HD or 30 otherwise. The default constructor reads the current Screen. NeedCameraFreeze
 * reports whether the SD keyword is currently on.
 */
using UnityEngine;

namespace SelneTia.Framework.Utilities
{
	public class DeviceInfo
	{

		public DeviceInfo ()
		{
			Init(Screen.width, Screen.height, Screen.dpi);
		}

		public DeviceInfo (float w, float h, float dpi)
		{
			Init(w, h, dpi);
		}

		public static bool NeedCameraFreeze
		{
			get
			{
				return Shader.IsKeywordEnabled(SDShaderKey);
			}
		}

		void Init(float w, float h, float dpi)
		{
			_fullScreenWidth = w;
			_fullScreenHeight = h;
			
			var width = _fullScreenWidth;
			// The longer side is used, so portrait and landscape classify alike.
			if (width < _fullScreenHeight)
			{
				width = _fullScreenHeight;
			}

			// Examples: 2560 pixels is HD at any dpi. 1920 pixels at 400 dpi is HD. 1920 pixels at
			// 300 dpi is MD, because the width reaches HDWidth. 1280 pixels at 200 dpi is SD.
			_isHD = (dpi >= HDMinimumPPI && width >= HDWidth) || width >= ForcedHDWidth;

			if (!_isHD)
			{
				_isMD = (dpi >= MDMinimumPPI && width >= MDWidth) || width >= HDWidth;
			}
			
			SetShaderQuality();
			SetTargetFrameRate();
		}

		void SetTargetFrameRate()
		{
			int frameRate = 60;
			if (IsMD || IsSD)
			{
				frameRate = 30;
			}
			Application.targetFrameRate = frameRate;
		}

		void SetShaderQuality()
		{
			// All three keywords are cleared first, so only one stays enabled even after repeated
			// construction.
			Shader.DisableKeyword(HDShaderKey);
			Shader.DisableKeyword(MDShaderKey);
			Shader.DisableKeyword(SDShaderKey);
			
			if (IsHD)
			{
				Shader.EnableKeyword(HDShaderKey);
			}
			else if (IsMD)
			{
				Shader.EnableKeyword(MDShaderKey);
			}
			else
			{
				Shader.EnableKeyword(SDShaderKey);
			}
		}

		public bool IsMobile
		{
			get
			{
				return true;
			}
		}
		public bool IsHD
		{
			get
			{
				return _isHD;
			}
		}
		public bool IsMD
		{
			get
			{
				return _isMD;
			}
		}
		public bool IsSD
		{
			get
			{
				return !_isHD && !_isMD;
			}
		}

		const float HDMinimumPPI = 350f;
		const float MDMinimumPPI = 290f;

		const float HDWidth = 1920f;
		const float MDWidth = 1280f;
		const float ForcedHDWidth = 2500f;

		public const string HDShaderKey = "HI_DETAIL_ON";
		public const string MDShaderKey = "MEDIUM_DETAIL_ON";
		public const string SDShaderKey = "LOW_DETAIL_ON";
		
		float _fullScreenWidth;
		float _fullScreenHeight;
		bool _isTablet;
		bool _isHD;
		bool _isMD;
	}
}
