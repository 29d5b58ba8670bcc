/*
 * Runs a callback on a MonoBehaviour's coroutine after each fixed interval. It repeats a set
 * number of times or, with a repeat count of 0, until destroyed.
 */
namespace SelneTia.Framework.Utility.Timer
{
	using System;
	using System.Collections;
	using UnityEngine;
	
	internal class Timer : ITimer
	{
		private readonly MonoBehaviour _host;
		private readonly Action _callback;
		private readonly float _intervalInSeconds;
		private readonly int _repeatCount;
		private readonly Coroutine _coroutine;
		private int _remainingTicks;
		private readonly WaitForSeconds _yieldInstruction;
		
		public Timer(MonoBehaviour host, Action callback, float intervalInSeconds, int repeatCount)
		{
			_host = host;
			_callback = callback;
			_intervalInSeconds = intervalInSeconds;
			_repeatCount = repeatCount;
			_remainingTicks = _repeatCount;
			_yieldInstruction = new WaitForSeconds(_intervalInSeconds);
			// The coroutine starts in the constructor, so the first wait begins at once.
			_coroutine = _host.StartCoroutine(Tick());
		}
		
		private IEnumerator Tick()
		{
			// SetInterval(cb, 0.5f, 3) fires at about 0.5, 1.0 and 1.5 seconds, then stops;
			// SetTimeout uses a count of 1.
			while (_repeatCount == 0 || _remainingTicks > 0)
			{
				// One WaitForSeconds is reused for every wait.
				yield return _yieldInstruction;
				--_remainingTicks;
				_callback();
			}
			
			Destroy();
			
			yield return null;
		}
		
		public void Destroy()
		{
			_host.StopCoroutine(_coroutine);
		}
	}
	
	public static class ViewTimerExtension
	{
		public static ITimer SetInterval(this MonoBehaviour host, Action callback, float intervalInSeconds, int repeatCount = 0)
		{
			return new Timer(host, callback, intervalInSeconds, repeatCount);
		}
		
		public static ITimer SetTimeout(this MonoBehaviour host, Action callback, float delayInSeconds = 1)
		{
			return new Timer(host, callback, delayInSeconds, 1);
		}
	}
}
