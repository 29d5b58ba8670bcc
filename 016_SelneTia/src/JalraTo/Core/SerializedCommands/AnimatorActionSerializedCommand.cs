/*
 * Runs one configured Animator operation on a single Animator or on many, and reports completion
 * through one stored callback. Execute switches on the action type. The four synchronous actions
 * go through ActOnAnimators to every target and fire the callback at once. Replacing the
 * controller instead loads an asset through the asset model and fires the callback only when that
 * load resolves. Targets come from serialized direct references, or, when the link type is
 * ByIdentifier, from lookups repeated on each read. SetModelsReferences must run before a
 * controller replacement, and OnComplete before Execute, so completion reaches the intended
 * callback.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Editor.Util;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.SerializedCommands.Promises;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class AnimatorActionSerializedCommand : SerializedCommandWithGameObjectReference, ISerializedCommand,
		ISerializedCommandWithModelDependency
	{
		// Exposed fields
		[SerializeField] private AnimatorActionType         _actionType;
		[SerializeField] private string                     _triggerName;
		[SerializeField] private string                     _animationName;
		[SerializeField] private string                     _conditionName;
		[SerializeField] private bool                       _boolConditionValue;

		[AnimatorPath("Animator Path")]
		[SerializeField]
		[FormerlySerializedAs("_runtimeAnimationControllerPath")]
		private string _animationControllerPath;

		// Dependencies
		private IAssetModel _assetModel;

		// Configurable game object references
		[SerializeField] private Animator   _animator;
		[SerializeField] private Animator[] _animators;
		
		// Private fields
		private Action _onAnimationCommandCompleted;
		
		/// <summary>
		/// Resolved on every read, so in ByIdentifier mode each use repeats the lookup; ToString
		/// reads it twice.
		/// </summary>
		private Animator Animator
		{
			get
			{
				return LinkType == GameObjectLinkType.ByIdentifier
					? GetObjectByIdentifier<Animator>()
					: _animator;
			}
		}

		private Animator[] GetAnimators()
		{
			return LinkType == GameObjectLinkType.ByIdentifier
				? GetObjectsByIdentifiers<Animator>()
				: _animators;
		}

		public void SetModelsReferences(Framework.Mvp.IModelLocator modelLocator)
		{
			_assetModel = modelLocator.Get<IAssetModel>();

			if (_assetModel == null)
			{
				Log.Error(this, "ServiceLocator has no AssetModel");
			}
		}

		public void Execute()
		{
			// Set only for actions that finish synchronously. The controller replacement leaves it
			// false because its completion comes from the promise, so the callback fires once and
			// not twice.
			var executed = false;
			
			switch (_actionType)
			{
				case AnimatorActionType.SetTrigger:
					DoSetTrigger();
					executed = true;
					break;

				case AnimatorActionType.PlayAnimation:
					DoPlay();
					executed = true;
					break;

				case AnimatorActionType.SetBoolConditionValue:
					DoSetBool();
					executed = true;
					break;

				case AnimatorActionType.ResetTrigger:
					DoReset();
					executed = true;
					break;

				case AnimatorActionType.ReplaceRuntimeAnimationController:
					DoReplaceAnimationController();
					break;

				// An unknown action type throws before any completion is reported.
				default:
					throw new Exception("Unrecognized Animator Action Type");
			}

			if (executed)
			{
				_onAnimationCommandCompleted.Call();
			}
		}

		private void DoReplaceAnimationController()
		{
			// TargetMany chooses the array overload or the single Animator; the remaining
			// arguments are the same in both branches.
			var runtimeAnimatorControllerPromise = TargetMany
				? new LoadAndReplaceRuntimeAnimationControllerPromise(_assetModel, GetAnimators(),
					_animationControllerPath, true, true).Load()
				: new LoadAndReplaceRuntimeAnimationControllerPromise(
					_assetModel, Animator,
					_animationControllerPath, true, true).Load();

			// The loaded value is ignored; only the resolution of the promise matters, and it is
			// what reports this action as complete.
			runtimeAnimatorControllerPromise
				.Then((_) => { _onAnimationCommandCompleted.Call(); });
		}

		private void DoReset()
		{
			ActOnAnimators(animator => { animator.ResetTrigger(_triggerName); });
		}

		private void DoSetTrigger()
		{
			ActOnAnimators(animator => { animator.SetTrigger(_triggerName); });
		}

		private void DoPlay()
		{
			ActOnAnimators(animator => { animator.Play(_animationName); });
		}

		private void DoSetBool()
		{
			ActOnAnimators(animator => { animator.SetBool(_conditionName, _boolConditionValue); });
		}

		private void ActOnAnimators(Action<Animator> action)
		{
			// In single mode the one Animator is wrapped in a one-element array, so both modes
			// share ActOnTargets.
			var animators = TargetMany ? GetAnimators() : new [] { Animator };

			ActOnTargets(action, animators);
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		public override string ToString()
		{
			// The action name is always the first argument; each case appends its own detail, e.g.
			// SetTrigger with trigger "Open" gives "SetTrigger - Open".
			var infoArray = new List<object> { _actionType.ToString() };
			
			var format = "{0} - {1}";

			switch (_actionType)
			{
				case AnimatorActionType.SetTrigger:
				case AnimatorActionType.ResetTrigger:
					infoArray.Add(_triggerName);
					break;
				
				case AnimatorActionType.PlayAnimation:
					infoArray.Add(_animationName);
					break;
				
				// Shows the bool value but not the condition name, e.g. "SetBoolConditionValue -
				// True".
				case AnimatorActionType.SetBoolConditionValue:
					infoArray.Add(_boolConditionValue);
					break;
				
				// Adds the Animator name and the controller path and switches to a three-slot
				// format, e.g. "ReplaceRuntimeAnimationController - Hero with Controllers/Hero";
				// placeholder text stands in for a missing Animator or an empty path.
				case AnimatorActionType.ReplaceRuntimeAnimationController:
					infoArray.Add(Animator ? Animator.name : "[Missing Animator Reference]");
					infoArray.Add(!string.IsNullOrEmpty(_animationControllerPath)
						? _animationControllerPath
						: "[Missing Animation Controller Path]");
					format = "{0} - {1} with {2}";
					break;
				
				default:
					// An unknown action type throws here too, so ToString fails for the same
					// values that Execute rejects.
					throw new ArgumentOutOfRangeException();
			}
			
			return string.Format(format, infoArray.ToArray());
		}
	}

}
