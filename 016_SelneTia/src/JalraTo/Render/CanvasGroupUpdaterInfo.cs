/*
 * Tracks a set of canvases with a dirty flag; Add sets IsDirty even for a canvas already present,
 * and Remove leaves the flag alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
	public class CanvasGroupUpdaterInfo
	{
		public HashSet<Canvas> Canvases;

		public bool IsDirty;

		public CanvasGroupUpdaterInfo()
		{
			this.Canvases = new HashSet<Canvas>();
		}

		public void Add(Canvas canvas)
		{
			this.Canvases.Add(canvas);
			this.IsDirty = true;
		}

		public void Remove(Canvas canvas)
		{
			this.Canvases.Remove(canvas);
		}
	}
}
