/*
 * Holds one serialized instance of each concrete command type and forwards every call to the one
 * that the type field selects. Execute installs its own completion handler on the selected command
 * before running it, so the command's completion reaches whatever callback was given to OnComplete
 * here. Exceptions are logged with the identifier and the game object name, then rethrown. Model
 * references, destroy, and state enter and exit are passed on only when the selected command
 * implements the matching interface.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	[Serializable]
	public abstract class BaseCommandWrapper : ISerializedCommand, IDestroyableSerializedCommand, IEnterStateHandler, IExitStateHandler
	{
		[SerializeField] private bool _enabled = true;
		[SerializeField] private AnimationCommandType _type;

		[SerializeField]
		[FormerlySerializedAs("_playSoundAnimationCommand")]
		private PlaySoundSerializedCommand _playSoundCommand;

		[SerializeField]
		[FormerlySerializedAs("_particleEffectActionAnimationCommand")]
		private ParticleEffectActionSerializedCommand _particleEffectActionCommand;

		[SerializeField]
		[FormerlySerializedAs("_animatorActionAnimationCommand")]
		private AnimatorActionSerializedCommand _animatorActionCommand;

		[SerializeField]
		[FormerlySerializedAs("_instantiatePrefabAnimationCommand")]
		private InstantiatePrefabSerializedCommand _instantiatePrefabCommand;

		[SerializeField]
		[FormerlySerializedAs("_executeMethodAnimationCommand")]
		private ExecuteMethodSerializedCommand _executeMethodCommand;

		[SerializeField] private SoundSerializedCommand _soundCommand;

		/// <summary>
		/// Supplied by subclasses and read only by the error log in Execute.
		/// </summary>
		protected abstract string Identifier { get; }

		private Action _onAnimationCommandCompleted;
		/// <summary>
		/// Public and empty by default; it is read only when Execute logs an exception.
		/// </summary>
		public string GameObjectName = string.Empty;

		public bool Enabled
		{
			get { return _enabled;  }
			set { _enabled = value; }
		}

		protected ISerializedCommand Command
		{
			get
			{
				// An unsupported type logs an error and returns null.
				var command = default(ISerializedCommand);
				
				switch (Type)
				{
					case AnimationCommandType.PlaySound:
						command = _playSoundCommand;
						break;
					
					case AnimationCommandType.ParticleEffectAction:
						command = _particleEffectActionCommand;
						break;
					
					case AnimationCommandType.AnimatorAction:
						command = _animatorActionCommand;
						break;
					
					case AnimationCommandType.InstantiateGameObjectAction:
						command = _instantiatePrefabCommand;
						break;
					
					case AnimationCommandType.ExecuteMethod:
						command = _executeMethodCommand;
						break;
					
					case AnimationCommandType.SoundAction:
						command = _soundCommand;
						break;
					
					default: 
						Log.Error(this, $"Unsupported AnimationCommandType: {Type}");
						break;
				}

				return command;
			}
		}

		public AnimationCommandType Type { get { return _type; }}

		public void SetModelsReferences(IModelLocator modelLocator)
		{
			if (Command.Is<ISerializedCommandWithModelDependency>())
			{
				((ISerializedCommandWithModelDependency)Command).SetModelsReferences(modelLocator);
			}
		}

		public void Execute()
		{
			try
			{
				// The handler must be installed before Execute, because commands that finish
				// synchronously fire completion inside Execute itself.
				Command.OnComplete(OnAnimationCommandCompleted);
				Command.Execute();
			}
			catch (Exception exception)
			{
				Log.Error(this, $"Command id = {Identifier} on game object {GameObjectName} threw error {exception.Message}");
				// A bare throw keeps the original stack trace after logging.
				throw;
			}
		}

		/// <summary>
		/// Reads the field when fired, not when installed, so a callback replaced after Execute
		/// still receives a later asynchronous completion.
		/// </summary>
		private void OnAnimationCommandCompleted()
		{
			_onAnimationCommandCompleted.Call();
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		public override string ToString()
		{
			return Command.ToString();
		}

		/// <summary>
		/// Only commands implementing IDestroyableSerializedCommand get this call, e.g. the sound
		/// command, which may stop its clip.
		/// </summary>
		public void OnDestroy()
		{
			var headCommand = Command;
			
			if (headCommand is IDestroyableSerializedCommand)
			{
				((IDestroyableSerializedCommand) headCommand).OnDestroy();
			}
		}

		public void OnEnterState()
		{
			var headCommand = Command as IEnterStateHandler;
			
			if (headCommand != null)
			{
				headCommand.OnEnterState();
			}
		}

		public void OnExitState()
		{
			var headCommand = Command as IExitStateHandler;
			
			if (headCommand != null)
			{
				headCommand.OnExitState();
			}
		}
	}

}
