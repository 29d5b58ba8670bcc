/*
 * Loads a prefab by path through the asset model and instantiates a copy under one parent or under
 * each of many parents. Execute starts the load. On success every parent gets an instance, and
 * completion fires once per instance in single mode, or once when the instance count reaches the
 * parent count in many mode. A failed load logs and completes at once. SetModelsReferences must
 * run before Execute.
 */
using System;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Editor.Util;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.SerializedCommands.Promises;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class InstantiatePrefabSerializedCommand : SerializedCommandWithGameObjectReference, ISerializedCommand,
		ISerializedCommandWithModelDependency
	{
		// Exposed fields
		[SerializeField] private Transform   _parent;
		[SerializeField] private Transform[] _parents;

		[PrefabPath("Prefab Path")] [SerializeField]
		private string _prefabPath;

		[SerializeField] private bool _shouldReplaceAnimator;

		[AnimatorPath("Animator Path")]
		[SerializeField]
		[FormerlySerializedAs("_runtimeAnimatorControllerPath")]
		private string _animatorControllerPath;

		// Dependencies
		private IAssetModel _assetModel;

		// Privates
		private GameObject _instance;
		private Action _onAnimationCommandCompleted;
		/// <summary>
		/// Reset by every Execute; counts finished instances in many-target mode.
		/// </summary>
		private int _completedCount;
		/// <summary>
		/// Null until first read; after that it holds the parent count.
		/// </summary>
		private int? _targetCount;

		/// <summary>
		/// Cached on first read and not cleared by Execute, so later runs compare against the
		/// parent count of the first run.
		/// </summary>
		private int TargetCount => _targetCount ??
		                           (_targetCount = GetParents().Length).Value;

		public void Execute()
		{
			_completedCount = 0;

			_assetModel.LoadAsset<GameObject>(_prefabPath)
				.Then(OnAssetLoaded)
				.Fail(OnAssetLoadFailed);
		}

		public override string ToString()
		{
			return $"Instantiate: {_prefabPath}";
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		private void OnAssetLoaded(GameObject prefab)
		{
			ActOnParentTransforms(t => { InstantiateAndParent(t, prefab); });
		}

		private void InstantiateAndParent(Transform transform, GameObject prefab)
		{
			// The Animator and its controller are read from the prefab asset itself. The
			// controller is saved here so that it can be restored right after instantiation.
			var animator = prefab.GetComponent<Animator>();
			var originalRuntimeAnimatorController = animator != null ? animator.runtimeAnimatorController : null;

			if (_shouldReplaceAnimator)
			{
				new LoadAndReplaceRuntimeAnimationControllerPromise(_assetModel, animator, _animatorControllerPath,
					false, true).Load();
			}

			// With many parents this field ends up holding only the last copy made.
			_instance = Instantiator.Instantiate(prefab, transform, false);

			if (animator != null)
			{
				// Puts the saved controller back on the prefab asset once the copy exists.
				animator.runtimeAnimatorController = originalRuntimeAnimatorController;
			}

			RegisterComplete();
		}

		private void RegisterComplete()
		{
			// In single mode every instance completes the command. In many mode only the instance
			// that brings the counter to TargetCount does, e.g. the third of 3 parents.
			if (TargetMany == false)
			{
				_onAnimationCommandCompleted.Call();
			}
			else if (IncrementCompleteCount())
			{
				_onAnimationCommandCompleted.Call();
			}
		}

		private bool IncrementCompleteCount()
		{
			return ++_completedCount == TargetCount;
		}

		private void ActOnParentTransforms(Action<Transform> action)
		{
			var parents = TargetMany ? GetParents() : new[] { Parent };

			ActOnTargets(action, parents);
		}

		private void OnAssetLoadFailed(Exception exception)
		{
			UnityEngine.Debug.LogException(exception);
			// Completion still fires on a failed load, so anything waiting on this step can
			// continue.
			_onAnimationCommandCompleted.Call();
		}

		// Configurable game object references
		private Transform Parent
		{
			get
			{
				return LinkType == GameObjectLinkType.ByIdentifier
					? GetObjectByIdentifier<Transform>()
					: _parent;
			}
		}

		private Transform[] GetParents()
		{
			return LinkType == GameObjectLinkType.ByIdentifier
				? GetObjectsByIdentifiers<Transform>()
				: _parents;
		}

		public void SetModelsReferences(Framework.Mvp.IModelLocator modelLocator)
		{
			_assetModel = modelLocator.Get<IAssetModel>();

			if (_assetModel == null)
			{
				Log.Error(this, "ServiceLocator has no AssetModel");
			}
		}
	}

}
