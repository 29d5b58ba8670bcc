/*
 * A state connection whose logic completes immediately, with nothing done in between.
 */
using UnityEngine;
using SelneTia.Framework.VisualStateMachine;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
	[System.Serializable]
	public class EmptyConnection : StateConnectionBehaviour
	{
		public override void ExecuteLogic()
		{
			Complete();
		}
	}
}
