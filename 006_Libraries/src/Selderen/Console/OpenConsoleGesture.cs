/*
 * Watches the first touch each frame and opens the debug console on a swipe that begins within the
 * leftmost 2% of the screen width and ends past 10% of it. It raises DebugConsoleOpening before
 * making the console visible, and skips checking while disabled or while the console is already
 * shown.
 */
using System;
using UnityEngine;
namespace Selderen.Console {
public class OpenConsoleGesture : MonoBehaviour {
	/// <summary>
	/// On a 1000-pixel-wide screen, a touch must start below x=20 and end above x=100.
	/// </summary>
	const float PercentageOfScreenRequiredAtStart = 0.02f;
	const float PercentageOfScreenRequiredAtEnd = 0.10f;
	bool _isEnabled;
	bool _isValidAttemptToOpenDebug;
	Touch _touch;
	public event Action DebugConsoleOpening;
	public OpenConsoleGesture() {
	}
	public void OnEnable () {
		this._isEnabled = true;
	}
	public void OnDisable () {
		this._isEnabled = false;
	}
	public void Update () {
		if (ShouldAttemptToOpenDebug) {
			ProcessInput ();
		}
	}
	void ProcessInput () {
		_touch = Input.GetTouch (0);
		if (_touch.phase == TouchPhase.Began) {
			// Each new Began overwrites this flag, so only the latest touch start decides whether
			// its end can open the console.
			_isValidAttemptToOpenDebug = IsValidStartTouch;
		} else if (_touch.phase == TouchPhase.Ended && IsValidEndTouch) {
			if (DebugConsoleOpening != null) {
				DebugConsoleOpening ();
			}
			DebugConsole.IsVisible = true;
			// Cleared so a later end cannot reopen the console without a fresh valid start.
			_isValidAttemptToOpenDebug = false;
		}
	}
	bool ShouldAttemptToOpenDebug {
		get {
			return _isEnabled && !DebugConsole.IsVisible && Input.touchCount > 0;
		}
	}
	bool IsValidStartTouch {
		get {
			return _touch.position.x < Screen.width * PercentageOfScreenRequiredAtStart;
		}
	}
	bool IsValidEndTouch {
		get {
			return _isValidAttemptToOpenDebug && _touch.position.x > Screen.width * PercentageOfScreenRequiredAtEnd;
		}
	}
}
}
