/*
 * Names four overlay layers and orders them by their position in a fixed array, from Screen
 * (lowest) to Alert (highest), for the < and > operators. Equality and hashing use only the Name
 * string. The array is declared after the four layers, and static initializers run in text order,
 * so it receives the finished values.
 */
using System;

namespace SelneTia.Framework.StateMachine.Impl
{
	[Serializable]
	public struct OverlayLayer
	{
		public string Name;

		private OverlayLayer(string name)
		{
			this.Name = name;
		}

		public static OverlayLayer Screen	= new OverlayLayer("Screen Overlay");
		public static OverlayLayer Popup	= new OverlayLayer("PopUps Overlay");
		public static OverlayLayer Message	= new OverlayLayer("Messages Overlay");
		public static OverlayLayer Alert	= new OverlayLayer("Alerts Overlay");

		//this order defines the sorting (the lower the before)
		static OverlayLayer[] _layerOrder = { Screen, Popup, Message, Alert };
		
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		/// <summary>
		/// A layer whose Name matches none of the four gets -1 from Array.IndexOf, so it compares
		/// below Screen.
		/// </summary>
		public static bool operator < (OverlayLayer x, OverlayLayer y)
		{
			return Array.IndexOf(_layerOrder, x) < Array.IndexOf(_layerOrder, y);
		}

		public static bool operator > (OverlayLayer x, OverlayLayer y)
		{
			return Array.IndexOf(_layerOrder, x) > Array.IndexOf(_layerOrder, y);
		}

		public static bool operator == (OverlayLayer x, OverlayLayer y)
		{
			return x.Name == y.Name;
		}

		public static bool operator != (OverlayLayer x, OverlayLayer y)
		{
			return !(x == y);
		}
	}
}
