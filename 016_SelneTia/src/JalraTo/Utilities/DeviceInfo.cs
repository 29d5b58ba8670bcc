using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.Utilities
{
	using Debug = UnityEngine.Debug;
	public class DeviceInfo
	{
        public const string HDShaderKey = "HI_DETAIL_ON";
        public const string MDShaderKey = "MEDIUM_DETAIL_ON";
        public const string SDShaderKey = "LOW_DETAIL_ON";

        private float _fullScreenWidth;
		private float _fullScreenHeight;
        private ICustomDeviceSpecificationModel _customDeviceSpecificationModel;
        private CustomDeviceSpecification _customDeviceSpecification;

        public CustomDeviceSpecification.BundleVariantVersionEnum BundleVariantVersion { get; private set; }
        public CustomDeviceSpecification.ShaderVersionEnum ShaderVersion { get; private set; }
		public string AnalyticsDeviceResolutionVariant { get; private set; }
        public DeviceInfo(ICustomDeviceSpecificationModel customDeviceSpecificationModel)
        {
            Init(customDeviceSpecificationModel, Screen.width, Screen.height, Screen.dpi);
        }

        public DeviceInfo(ICustomDeviceSpecificationModel customDeviceSpecificationModel, float w, float h, float dpi)
		{
            Init(customDeviceSpecificationModel, w, h, dpi);
		}

		static Vector2[] IphoneXSeriesResolution = {
			new Vector2( 2436f, 1125f), // IphoneX
			new Vector2( 1792f, 828f ), // IphoneXR
			new Vector2( 2688f, 1242f ) // IphoneXS MAX
		};
		
		private static bool IsInResolutionRange(int width, int height, Vector2[] resArray)
		{
			foreach(Vector2 itemRes in resArray)
			 {
					if(Mathf.Approximately(width, itemRes.x) && Mathf.Approximately(height, itemRes.y) ||
                    Mathf.Approximately(width, itemRes.y) && Mathf.Approximately(height, itemRes.x))
                    {
						return true;
				    }
             }
                return false;
		}

        public static bool IsIphoneX
		{
			get
			{
                bool isIphone = false;
                isIphone = false;

                return isIphone;
			}
		}

		private float HDMinimumPPI
		{
			get
			{
				return 350;
			}
		}

		private float MDMinimumPPI
		{
			get
			{
				return 280;
			}
		}

		private float HDWidth
		{
			get
			{
				return 1920;
			}
		}

		private float MDWidth
		{
			get
			{
                return 1280;
			}
		}

		private float ForcedHDWidth
		{
			get
			{
                return 2300;
			}
		}

		private float ForcedMDWidth
		{
			get
			{
                return 1920;
			}
		}

		public bool IsMobile
		{
			get
			{
        #if UNITY_EDITOR
        return false;
        #endif

                return true;
            }
		}

        public static bool NeedCameraFreeze
        {
            get
            {
                return Shader.IsKeywordEnabled(SDShaderKey);
            }
        }

        public string AssetBundleVariation
        {
            get
            {
                string _assetBundleVariation = AssetInfo.HalfResolutionVariationLabel;
                switch (BundleVariantVersion)
                {
                    case CustomDeviceSpecification.BundleVariantVersionEnum.XD:
                        _assetBundleVariation = AssetInfo.FullResolutionVariationLabel;
                        break;

                    case CustomDeviceSpecification.BundleVariantVersionEnum.HD:
                        _assetBundleVariation = AssetInfo.HalfResolutionVariationLabel;
                        break;
                }

                return _assetBundleVariation;
            }
        }

        public string MaterialVariation
        {
            get
            {
                string _materialVariation = AssetInfo.MaterialVariationLabel;

                return _materialVariation;
            }
        }

        private static TextureFormat GetTextureFormat(CustomDeviceSpecification.BundleVariantVersionEnum variant)
        {
            TextureFormat format = TextureFormat.ARGB32;
			if (variant  == CustomDeviceSpecification.BundleVariantVersionEnum.XD)
			{
				format = TextureFormat.ETC2_RGBA8;
			}
			else
			{
				format = TextureFormat.ETC2_RGBA8;
			}

            return format;
        }

        private enum MipmapLevel
        {
            EighthResolution = 0,
            QuarterResolution = 1,
            HalfResolution = 2,
            FullResolution = 3,
        }


        private CustomDeviceSpecification CustomDeviceSpecification
        {
            get
            {
                if (_customDeviceSpecification == null && _customDeviceSpecificationModel != null)
                {
                    _customDeviceSpecification = _customDeviceSpecificationModel.GetCustomDeviceSpecification();
                }
                return _customDeviceSpecification;
            }
        }

        private bool IsTextureFormatSupported(CustomDeviceSpecification.BundleVariantVersionEnum variant)
        {
            TextureFormat format = GetTextureFormat(variant);
            if (SystemInfo.SupportsTextureFormat(format))
            {	return true;	}

            return false;
        }

        private void Init(ICustomDeviceSpecificationModel customDeviceSpecificationModel, float w, float h, float dpi)
        {
            _fullScreenWidth = w;
            _fullScreenHeight = h;
            _customDeviceSpecificationModel = customDeviceSpecificationModel;

            // measure the largest dimension on current device 
            float maxDimension = _fullScreenWidth;
            if (maxDimension < _fullScreenHeight)
			{
                maxDimension = _fullScreenHeight;
			}

            if (CustomDeviceSpecification == null)
            {
                if (dpi >= HDMinimumPPI && maxDimension >= HDWidth || maxDimension >= ForcedHDWidth)
                {  
                    BundleVariantVersion = CustomDeviceSpecification.BundleVariantVersionEnum.XD;
                    ShaderVersion = CustomDeviceSpecification.ShaderVersionEnum.HD;
                }
                else if (dpi >= MDMinimumPPI && maxDimension >= MDWidth || maxDimension >= ForcedMDWidth)
                {
                    BundleVariantVersion = CustomDeviceSpecification.BundleVariantVersionEnum.HD;
                    ShaderVersion = CustomDeviceSpecification.ShaderVersionEnum.MD;
                }
                else
                {
                    BundleVariantVersion = CustomDeviceSpecification.BundleVariantVersionEnum.HD;
                    ShaderVersion = CustomDeviceSpecification.ShaderVersionEnum.SD;
                }

                _customDeviceSpecification = new CustomDeviceSpecification();
                _customDeviceSpecification.ModelName = SystemInfo.deviceName;
            }
            else
            {
                BundleVariantVersion = CustomDeviceSpecification.VariantVersion;
                ShaderVersion = CustomDeviceSpecification.ShaderVariantVersion;
            }

            // verify if texture is supported  for current resoltuion
            if (!IsTextureFormatSupported(BundleVariantVersion))
            {
                BundleVariantVersion = CustomDeviceSpecification.BundleVariantVersionEnum.HD;
                ShaderVersion = CustomDeviceSpecification.ShaderVersionEnum.SD;
            }

            _customDeviceSpecification.VariantVersion = BundleVariantVersion;
            _customDeviceSpecification.ShaderVariantVersion = ShaderVersion;

            Debug.Log("DeviceInfo init w " + w + " h " + h + " dpi " + dpi + " maxDimension " + maxDimension
                                    + " BundleVariantVersion " + BundleVariantVersion + "  ShaderVariantVersion " + ShaderVersion);

            SetAnalyticsDeviceResolutionVariant();
            SetupMipmapLevel();
            SetShaderQuality();
            SetTargetFrameRate();
        }

        private void SetAnalyticsDeviceResolutionVariant()
        {
            string label = (!CustomDeviceSpecification.IsDeviceQualifiedForLowSettings) ? BundleVariantVersion.ToString() : "HD_LOW";
			AnalyticsDeviceResolutionVariant = label;
		}

        private void SetupMipmapLevel()
        {
            MipmapLevel mipmapLevel = MipmapLevel.FullResolution;
            if(CustomDeviceSpecification.IsDeviceQualifiedForLowSettings)
            {
                mipmapLevel = MipmapLevel.HalfResolution;
            }
            else 
            {
                mipmapLevel = MipmapLevel.FullResolution;
            }

            int qualityLevel = GetMipMapLevel(mipmapLevel);
            QualitySettings.SetQualityLevel(qualityLevel);
            Debug.Log(">> Mipmap  " + mipmapLevel + " qualityLevel " + qualityLevel);
        }

        private static int GetMipMapLevel(MipmapLevel level)
        {
            return (int)level;
        }

		private void SetTargetFrameRate()
		{
			int frameRateSettings = 60;
			Application.targetFrameRate = frameRateSettings;
		}

        public static void SetShaderQuality(CustomDeviceSpecification.ShaderVersionEnum shaderVersion)
        {
            // à appeler a chaque changement de scene
            Debug.Log(">>>>>>>>>>>>> SetShaderQuality " + shaderVersion);

            // disable key
            Shader.DisableKeyword(HDShaderKey);
            Shader.DisableKeyword(MDShaderKey);
            Shader.DisableKeyword(SDShaderKey);

            switch (shaderVersion)
            {
                case CustomDeviceSpecification.ShaderVersionEnum.HD:
                    Shader.EnableKeyword(HDShaderKey);
                    break;
                case CustomDeviceSpecification.ShaderVersionEnum.MD:
                    Shader.EnableKeyword(MDShaderKey);
                    break;
                case CustomDeviceSpecification.ShaderVersionEnum.SD:
                    Shader.EnableKeyword(SDShaderKey);
                    break;
                default:
                    Shader.EnableKeyword(HDShaderKey);
                    break;
            }
        }

        private void SetShaderQuality()
		{
            SetShaderQuality(ShaderVersion);
		}
	}
}
