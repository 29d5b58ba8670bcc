using System;
using SelneTia.Framework.StateMachine.Impl;
using SelneTia.JalraTo.Mvp.Views.Overlay;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.UI;
using Xunit;

namespace SelneTia.Tests.Views
{
	/// <summary>
	/// The shared blur backdrop behind screens, popups and messages: each overlay holding it raises
	/// the count of its layer; the backdrop sits on the topmost layer held and goes when none is.
	/// </summary>
	[Collection("Engine")]
	public class BlurOverlayViewTests : IDisposable
	{
		private readonly Canvas _canvas;

		public BlurOverlayViewTests()
		{
			Engine.Reset();
			BlurOverlayView.Clear();
			Canvas canvas = null;
			Engine.Build(() =>
			{
				canvas = new GameObject("BlurCanvas").AddComponent<Canvas>();
				var blur = new GameObject("Blur");
				blur.transform.SetParent(canvas.transform, false);
				blur.AddComponent<Image>();
				blur.AddComponent<BlurOverlayView>();
			});
			_canvas = canvas;
		}

		public void Dispose()
		{
			BlurOverlayView.Clear();
			Engine.Reset();
		}

		private static GameObject Hold(OverlayLayer layer)
		{
			GameObject holder = null;
			Engine.Build(() =>
			{
				holder = new GameObject("Overlay " + layer.Name);
				holder.AddComponent<AutoBlurOverlay>().Layer = layer;
			});
			return holder;
		}

		[Fact]
		public void BackdropFollowsTheTopmostHeldLayerAndGoesWhenAllLetGo()
		{
			Assert.False(_canvas.enabled);

			var popup = Hold(OverlayLayer.Popup);
			Assert.True(_canvas.enabled);
			Assert.Equal("PopUps Overlay", _canvas.sortingLayerName);

			var message = Hold(OverlayLayer.Message);
			var secondPopup = Hold(OverlayLayer.Popup);
			Assert.Equal("Messages Overlay", _canvas.sortingLayerName);

			// Letting go of the message drops the backdrop to the popups still held.
			message.SetActive(false);
			Assert.Equal("PopUps Overlay", _canvas.sortingLayerName);
			popup.SetActive(false);
			Engine.Frame(0.1f);
			Assert.True(_canvas.enabled);

			// The last holder lets go: the backdrop fades out and its canvas is switched off.
			secondPopup.SetActive(false);
			for (int i = 0; i < 5; i++)
			{
				Engine.Frame(0.1f);
			}
			Assert.False(_canvas.enabled);
		}
	}
}
