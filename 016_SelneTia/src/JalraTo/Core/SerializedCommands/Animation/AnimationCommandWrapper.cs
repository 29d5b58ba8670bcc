/*
 * Wraps one serialized command, picked by the base wrapper's type field, under a string id set in
 * the inspector that error logs report as the identifier.
 */
using System;
using SelneTia.JalraTo.Core.SerializedCommands;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Core.SerializedCommands.Animation
{
	
	[Serializable]
	public class AnimationCommandWrapper : BaseCommandWrapper
	{
		[SerializeField]
		private string _id = "Insert unique id here";

		protected override string Identifier => Id;
		public string Id => _id;
	}

}
