using System;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// Turns mouse or touch input into drag, press, move and release callbacks with positions
	/// relative to the screen.
	/// </summary>
	public interface ICashmanInputController
	{
		TouchComponent.ControlType InputType { get; }

		Action OnStartDrag { get; set; }
		Action OnEndDrag { get; set; }
		Action<int, Vector2, float> OnUp { get; set; }
		Action<int, Vector2, int> OnDown { get; set; }
		Action<int, Vector2, Vector2> OnMove { get; set; }
		Func<Vector2, bool> IsAValidInput { get; set; }

		void Init();

		void Update();

		void Reset();
	}
}
