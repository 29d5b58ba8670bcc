/*
 * Promise that loads a RuntimeAnimatorController from an asset path through IAssetModel, assigns
 * it to one Animator or to each of a set of Animators, and then resolves with the controller.
 * Build it with either target form, then call Load to start. Load returns this same promise, so
 * callers can chain on it. A load failure is passed on unchanged through ReportFail, and no
 * animator is touched.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.SerializedCommands.Promises
{
    public class LoadAndReplaceRuntimeAnimationControllerPromise : Promise<RuntimeAnimatorController>
    {
        private readonly IAssetModel _assetModel;
        private readonly Animator _targetAnimator;
        private readonly IEnumerable<Animator> _targetAnimators;
        private readonly string _runtimeAnimationControllerPath;
        private readonly bool _async;
        private readonly bool _useCache;


        public LoadAndReplaceRuntimeAnimationControllerPromise(IAssetModel assetModel, Animator targetAnimator, string runtimeAnimationControllerPath, bool async = false, bool useCache = true)
        {
            _assetModel = assetModel;
            _targetAnimator = targetAnimator;
            _runtimeAnimationControllerPath = runtimeAnimationControllerPath;
            _async = async;
            _useCache = useCache;
        }

        public LoadAndReplaceRuntimeAnimationControllerPromise(IAssetModel assetModel, IEnumerable<Animator> targetAnimators, string runtimeAnimationControllerPath, bool async = false, bool useCache = true)
        {
            _assetModel = assetModel;
            _targetAnimators = targetAnimators;
            _runtimeAnimationControllerPath = runtimeAnimationControllerPath;
            _async = async;
            _useCache = useCache;
        }

        /// <summary>
        /// Nothing loads until Load is called, because the constructors only store their arguments.
        /// async and useCache are passed straight to the model.
        /// </summary>
        public Promise<RuntimeAnimatorController> Load()
        {
            _assetModel.LoadAsset<RuntimeAnimatorController>(_runtimeAnimationControllerPath, _async, _useCache)
                .Then(OnAnimatorLoaded)
                .Fail(OnAssetLoadFailed);
            return this;
        }

        private void OnAssetLoadFailed(Exception exception)
        {
            ReportFail(exception);
        }

        private void OnAnimatorLoaded(RuntimeAnimatorController runtimeAnimationController)
        {
            // The single-animator form wins when set, and the list form is used only when no
            // single target was given. Unity's overloaded != treats a destroyed Animator as null.
            // If neither target is present, a warning is logged, yet the controller is still
            // dispatched so callers are not left waiting.
            if (_targetAnimator != null)
            {
                _targetAnimator.runtimeAnimatorController = runtimeAnimationController;
            }
            else if (_targetAnimators != null)
            {
                foreach (var animator in _targetAnimators)
                {
                    animator.runtimeAnimatorController = runtimeAnimationController;
                }
            }
            else
            {
                Log.Warn(this, "Target Animator is null. Has the gameobject it was attached to destroyed??");
            }

            Dispatch(runtimeAnimationController);
        }
    }
}
