/*
 * Drives a full-screen blur from static per-layer request counts. Show and Hide adjust a layer's
 * count and raise a static event, and every live BlurOverlayView reacts in OnPendingChanged. While
 * any count is positive, the parent Canvas is enabled on the sorting layer of the highest
 * requested layer and the blur fades toward 1. When all counts reach zero, it fades to 0 and the
 * canvas turns off as that fade completes. SetBlur maps the 0 to 1 progress onto the material's
 * alpha and size.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.Framework.StateMachine.Impl;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
	public class BlurOverlayView : MonoBehaviour
	{
		#region Inspector properties

		[SerializeField]
		private Material _blurMaterial;

		[SerializeField]
		private float _size;

		[SerializeField]
		private float _alpha;

		[SerializeField]
		private float _inDuration;

		[SerializeField]
		private float _outDuration;

		[SerializeField]
		private Ease _ease = Ease.OutExpo;

		#endregion

		#region Constants

		private const string ColorProperty = "_Color";
		private const string SizeProperty = "_Size";

		private const string ScreenOverlay = "Screen Overlay";
		private const string PopupOverlay = "PopUps Overlay";
		private const string MessageOverlay = "Messages Overlay";

		#endregion

		#region Static methods

		/// <summary>
		/// Outstanding Show calls per layer, shared by all instances and kept across scene loads
		/// because the field is static.
		/// </summary>
		private static readonly Dictionary<OverlayLayer, int> _pending = new Dictionary<OverlayLayer, int>();

		private static event Action _pendingChanged;

		public static void Show(OverlayLayer layer)
		{
			// Show always raises the event; each call needs one matching Hide.
			if (_pending.ContainsKey(layer))
			{
				_pending[layer]++;
			}
			else
			{
				_pending[layer] = 1;
			}

			if (_pendingChanged != null)
			{
				_pendingChanged();
			}
		}

		public static void Hide(OverlayLayer layer)
		{
			// A Hide without a matching Show, or after Clear, is ignored, so counts never go below
			// zero.
			if (_pending.ContainsKey(layer) && _pending[layer] > 0)
			{
				_pending[layer]--;

				if (_pendingChanged != null)
				{
					_pendingChanged();
				}
			}
		}

		public static void Clear()
		{
			// Drops every request at once, which fades the blur out however many Show calls were
			// outstanding.
			_pending.Clear();

			if (_pendingChanged != null)
			{
				_pendingChanged();
			}
		}

		#endregion

		private Canvas Canvas
		{
			get
			{
				return GetComponentInParent<Canvas>();
			}
		}

		#region Initialization

		private void Awake()
		{
			// ShaderSetup runs first so SetBlur writes its zero values into the copied material.
			ShaderSetup();
			SetBlur(0);

			// Counts changed before this subscription take effect only at the next Show, Hide or
			// Clear.
			_pendingChanged += OnPendingChanged;

			Canvas canvas = GetComponentInParent<Canvas>();

			canvas.sortingLayerName = ScreenOverlay;

			// Stays hidden until OnPendingChanged finds a positive count.
			canvas.enabled = false;
		}

		private void ShaderSetup()
		{
			if (!SupportTheBlurShader)
			{
				// Copying the serialized material keeps SetColor and SetFloat off the shared
				// asset. SupportTheBlurShader is constant false, so every Awake makes this copy,
				// swaps in a shader looked up by name, and puts the copy on this GameObject's
				// Image.
				_blurMaterial = new Material(_blurMaterial);

				Shader shader = Shader.Find("SelneTia/UI/Alpha");

				_blurMaterial.shader = shader;

				Image image = gameObject.GetComponent<Image>();
				image.material = _blurMaterial;
				
			}
		}

		private bool SupportTheBlurShader
		{
			get
			{
			    return false;
			}
		}

		#endregion

		private void OnDestroy()
		{
			// The event is static, so without removal it would keep calling into this destroyed
			// instance.
			_pendingChanged -= OnPendingChanged;
		}

		private void OnPendingChanged()
		{
			// Killing a running fade-out also disables the canvas. A Show arriving mid-fade-out
			// therefore goes through the check below into Enable and restarts from 0.
			KillTweens();

			if(IsEmpty())
			{
				Disable();
				return;
			}

			// Canvas already visible: the sorting layer may need to change, and a fade-in that
			// was cut short continues from the current value.
			if (!Canvas.enabled)
			{
				Enable();
				return;
			}

			UpdateCanvas();

			// At full blur nothing is tweened. Below it, the new tween still lasts the whole
			// _inDuration, however far the blur already is.
			if (_blur < 1)
			{
				_tweenIn = DOTween
					.To(() => _blur, SetBlur, 1, _inDuration)
					.SetEase(_ease)
					.OnComplete(KillTweens);
			}
		}

		private DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> _tweenIn;
		private DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> _tweenOut;

		private float _blur;
		private Color _color;

		private void Enable()
		{
			UpdateCanvas();
			// Resetting to 0 means Enable always fades in from no blur.
			SetBlur(0);

			_tweenIn = DOTween
				.To(() => _blur, SetBlur, 1, _inDuration)
				.SetEase(_ease)
				.OnComplete(KillTweens);

		}

		private void Disable()
		{
			// The canvas stays enabled during this fade; the completion callback KillTweens
			// disables it.
			_tweenOut = DOTween
				.To(() => _blur, SetBlur, 0, _outDuration)
				.SetEase(_ease)
				.OnComplete(KillTweens);

		}

		private void KillTweens()
		{
			if (_tweenIn != null)
			{
				_tweenIn.Kill();
				_tweenIn = null;
			}

			if (_tweenOut != null)
			{
				var canvas =  GetComponentInParent<Canvas>();
                canvas.enabled = false;

				_tweenOut.Kill();
				_tweenOut = null;
			}
		}

		private void UpdateCanvas()
		{
			Canvas canvas = GetComponentInParent<Canvas>();

			canvas.enabled = true;

			canvas.sortingLayerName = GetLayer().Name;
		}

		private OverlayLayer GetLayer()
		{
			// Screen is the floor when no higher layer has a positive count. Layers compare with
			// OverlayLayer's > operator, so positive counts on Screen and a higher layer pick the
			// higher one.
			OverlayLayer layer = OverlayLayer.Screen;

			foreach (var pair in _pending)
			{
				if (pair.Key > layer && _pending[pair.Key] > 0)
				{
					layer = pair.Key;
				}
			}

			return layer;
		}
			
		private bool IsEmpty()
		{
			bool empty = true;

			foreach (var pair in _pending)
			{
				if (_pending[pair.Key] > 0)
				{
					empty = false;
					break;
				}
			}

			return empty;
		}

		private void SetBlur(float value)
		{
			_blur = value;

			// With _alpha 0.8 and _size 4, a blur of 0.5 sets alpha 0.4 and size 2.
			SetAlpha(value * _alpha);
			SetSize(value * _size);
		}

		private void SetAlpha(float value)
		{
			// Only alpha is ever written, so _color keeps the zero RGB of a default Color.
			_color.a = value;

			if (_blurMaterial != null)
			{
				_blurMaterial.SetColor(ColorProperty, _color);
			}
		}

		private void SetSize(float value)
		{
			if (_blurMaterial != null)
			{
				_blurMaterial.SetFloat(SizeProperty, value);
			}
		}
	}
}
