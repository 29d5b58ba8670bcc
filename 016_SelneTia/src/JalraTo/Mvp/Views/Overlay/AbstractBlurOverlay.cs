/*
 * Base component holding the layer that the blur overlay subclasses pass to BlurOverlayView's Show
 * and Hide.
 */
using UnityEngine;
using SelneTia.Framework.StateMachine.Impl;

namespace SelneTia.JalraTo.Mvp.Views.Overlay
{
	public class AbstractBlurOverlay : MonoBehaviour
	{
		[HideInInspector, SerializeField]
		public OverlayLayer Layer;
	}
}
