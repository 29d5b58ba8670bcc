/*
 * Invokes a UnityEvent configured in the inspector and then reports completion, whether or not a
 * persistent listener is set.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;
using UnityEngine.Events;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class ExecuteMethodSerializedCommand : ISerializedCommand
	{
		// Exposed fields
		[SerializeField] private UnityEvent _methodToExecute;
		
		// Private fields
		private Action _onAnimationCommandCompleted;

		public void Execute()
		{
			// Only persistent listeners are counted, so an event with only listeners added at
			// runtime takes the warning path and is not invoked.
			if (_methodToExecute != null && _methodToExecute.GetPersistentEventCount() > 0)
			{
				_methodToExecute.Invoke();
				_onAnimationCommandCompleted.Call();
			}
			else
			{
				// Completion is still reported on this path, so anything waiting on this step can
				// continue.
				UnityEngine.Debug.LogWarning("ExecuteMethodAnimationCommand is not properly configured");
				_onAnimationCommandCompleted.Call();
			}
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		public override string ToString()
		{
			// Describes the listener count and the first persistent listener, e.g. "2 methods >
			// [0th] Open on Door"; a missing target or method name shows "?".
			var methodCount = _methodToExecute.GetPersistentEventCount();
			var target = _methodToExecute.GetPersistentTarget(0);
			var methodName = _methodToExecute.GetPersistentMethodName(0);

			var targetName = target ? target.name : "?";
			methodName = !string.IsNullOrEmpty(methodName) ? methodName : "?";

			return $"{methodCount} methods > [0th] {methodName} on {targetName}";
		}
	}
}
