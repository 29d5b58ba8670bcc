/*
 * Checks that a swipe opens the debug console only when it starts near the left edge of a
 * 1000-pixel-wide screen. A swipe from x=500 leaves it hidden, while one from x=5 shows it and
 * raises DebugConsoleOpening exactly once.
 */
using Selderen.Console;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Console
{
	[Collection("Engine")]
	public class OpenConsoleGestureTests
	{
		[Fact]
		public void SwipeFromTheLeftEdgeOpensTheConsole()
		{
			Engine.Reset();
			DebugConsole.IsVisible = false;
			Screen.width = 1000;
			var gesture = new GameObject("Gesture").AddComponent<OpenConsoleGesture>();
			int opened = 0;
			gesture.DebugConsoleOpening += () => opened++;

			Swipe(500, 900);
			Assert.False(DebugConsole.IsVisible);

			Swipe(5, 900);
			Assert.True(DebugConsole.IsVisible);
			Assert.Equal(1, opened);
		}

		/// <summary>
		/// Began and Ended are each followed by their own 0.02 s frame, so the gesture sees them on
		/// separate updates.
		/// </summary>
		private static void Swipe(float fromX, float toX)
		{
			Engine.FeedTouch(new Touch { phase = TouchPhase.Began, position = new Vector2(fromX, 10) });
			Engine.Frame(0.02f);
			Engine.FeedTouch(new Touch { phase = TouchPhase.Ended, position = new Vector2(toX, 10) });
			Engine.Frame(0.02f);
		}
	}
}
