/*
 * Keeps a registry of canvases keyed by int id and refreshes the dirty ones once per frame in
 * LateUpdate. A newly added canvas starts dirty, so it refreshes on the next LateUpdate. SetDirty
 * and ForceUpdate(false) queue a refresh, while ForceUpdate(true) refreshes every canvas at once.
 * The last instance to wake becomes the static Instance that other components call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
	public class CanvasUpdaterInfo
	{
		public Canvas Canvas;
		public bool IsDirty;

		public CanvasUpdaterInfo(Canvas canvas)
		{
			Canvas = canvas;
			IsDirty = true;
		}
	}


	public class CanvasUpdater : MonoBehaviour
	{
		private bool _isDirty = false;
		public static CanvasUpdater Instance;

		public Dictionary<int, CanvasUpdaterInfo> canvases = new Dictionary<int, CanvasUpdaterInfo>();

		void Awake()
		{
			Instance = this;
		}

		public void AddCanvas(int id, Canvas canvas)
		{
			// A duplicate id is ignored, so the first canvas registered under an id is kept.
			if (!canvases.ContainsKey(id))
			{
				canvases.Add(id, new CanvasUpdaterInfo(canvas));
			}
		}

		public void RemoveCanvas(int id)
		{
			if (canvases.ContainsKey(id))
			{
				canvases.Remove(id);
			}
		}

		public void SetDirty(int id)
		{
			CanvasUpdaterInfo info;

			if (canvases.TryGetValue(id, out info))
			{
				info.IsDirty = true;
			}
		}

		public void ForceUpdate(bool immediate = false)
		{
			foreach (var canvasInfo in canvases)
			{
				if (immediate)
				{
					ForceCanvasInfoUpdate(canvasInfo.Value);
				}
				else
				{
					canvasInfo.Value.IsDirty = true;
				}
			}
		}

		private void ForceCanvasInfoUpdate(CanvasUpdaterInfo canvasInfo)
		{
			// Turning the canvas off and on again is the refresh step; when the canvas has a world
			// camera, that camera also renders immediately.
			canvasInfo.Canvas.enabled = false;
			canvasInfo.Canvas.enabled = true;

			if (canvasInfo.Canvas.worldCamera != null)
			{
				canvasInfo.Canvas.worldCamera.Render();
			}

			canvasInfo.IsDirty = false;
		}

		public void UpdateBuffer()
		{
			foreach (var canvas in canvases)
			{
				var canvasInfo = canvas.Value;

				if (canvasInfo.IsDirty)
				{
					ForceCanvasInfoUpdate(canvasInfo);
				}
			}
		}

		void LateUpdate()
		{
			UpdateBuffer();
		}
	}
}
