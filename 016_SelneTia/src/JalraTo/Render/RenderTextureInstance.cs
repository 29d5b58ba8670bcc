/*
 * Creates a render texture on Start from the serialized size, depth, format, wrap, filter, mipmap
 * and anti-aliasing settings. It makes the required Camera render into it and passes it to the
 * TargetTexture event. On destroy, the camera target is cleared, listeners receive null and the
 * texture is destroyed.
 */
using System;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Video;

namespace SelneTia.JalraTo.Render
{	
	[RequireComponent(typeof(Camera))]
	public class RenderTextureInstance : MonoBehaviour
	{
		public enum DepthBuffer
		{
			/// <summary>
			/// These values are passed as the depth-bits argument of the RenderTexture constructor.
			/// </summary>
			None = 0,
			Depth16 = 16,
			Depth24Stencil = 24
		}

		public enum AntiAliasing : byte
		{
			/// <summary>
			/// These values are the sample counts assigned to antiAliasing, so None is 1, not 0.
			/// </summary>
			None = 1,
			SampleX2 = 2,
			SampleX4 = 4,
			SampleX8 = 8
		}

		[Serializable]
		public class TextureTarget : UnityEvent<Texture> { }

		[SerializeField]
		private Vector2 _size = new Vector2(512,512);

		[SerializeField]
		private DepthBuffer _depthBuffer = DepthBuffer.Depth24Stencil;

		[SerializeField]
		private RenderTextureFormat _renderTextureFormat;

		[SerializeField]
		private RenderTextureReadWrite _renderTextureReadWrite;

		[SerializeField]
		private TextureWrapMode _wrapMode = TextureWrapMode.Clamp;
		
		[SerializeField]
		private FilterMode _filterMode = FilterMode.Bilinear;
		
		[SerializeField]
		private AntiAliasing _antiAliasing = AntiAliasing.None;

		[SerializeField]
		private bool _mipMappingEnabled;

		private RenderTexture renderTexture;
		private Camera _camera;

		public TextureTarget TargetTexture = new TextureTarget();

		protected Camera Camera
		{
			get
			{
				if (_camera == null)
				{
					_camera = GetComponent<Camera>();
				}
				return _camera;
			}
		}

		private void CreateRT()
		{
			// The int casts truncate the size, so a width of 512.9 becomes 512.
			renderTexture = new RenderTexture((int)_size.x, (int)_size.y, (int)_depthBuffer, _renderTextureFormat, _renderTextureReadWrite);
			renderTexture.useMipMap = _mipMappingEnabled;
			renderTexture.antiAliasing = (int)_antiAliasing;
			renderTexture.wrapMode = _wrapMode;
			renderTexture.filterMode = _filterMode;
			Camera.targetTexture = renderTexture;
			Camera.enabled = true;
			TargetTexture.Invoke(renderTexture);
		}

		private void ReleaseRT()
		{
			Camera.targetTexture = null;
			// Listeners receive null before the texture is destroyed.
			TargetTexture.Invoke(null);
			GameObject.Destroy(renderTexture);
			renderTexture = null;
		}


		private void Start()
		{
			CreateRT();		
		}

		private void OnDestroy()
		{
			ReleaseRT();
		}
	}
}
