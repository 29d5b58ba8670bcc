/*
 * Claims messages containing "DeviceStorageFull". It moves the asset scheduler from the OutOfSpace
 * flag to the Error flag and then, unless the feature is switched off, queues an action that
 * raises the DeviceStorageFull asset error. The error model's IsOutOfSpaceErrorEnabled value
 * drives the switch: off cancels any queued action, and on sets the OutOfSpace flag again.
 * _throwErrorAction holds one queued action, and a new match cancels it before queuing its own.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public class DownloadStrategyOutOfSpaceErrorHandler : AbstractErrorHandler
    {
        private readonly IAssetModel _assetModel;
        private readonly IActionsModel _actionsModel;
        private readonly ICashmanErrorModel _errorModel;
        /// <summary>
        /// This starts true, so the listener only acts when the model reports false, or later
        /// reports a value that differs from the last one.
        /// </summary>
        private bool _isOutOfSpaceErrorEnabled = true;

        private readonly IList<string> _downloadStrategyErrorOutOfSpace =
            new List<string> {"DeviceStorageFull"};

        private ExecuteMethodAction _throwErrorAction;
        
        public DownloadStrategyOutOfSpaceErrorHandler(IAssetModel assetModel, IActionsModel actionsModel, ICashmanErrorModel errorModel, Action<Error, bool> throwErrorAction)
            : base(throwErrorAction)
        {
            _assetModel = assetModel;
            _actionsModel = actionsModel;
            _errorModel = errorModel;
            errorModel.IsOutOfSpaceErrorEnabled.AddListenerAndCallIt(OnIsOutOfSpaceErrorEnabledChanged);
        }

        protected override IList<string> ValidErrorMessages
        {
            get { return _downloadStrategyErrorOutOfSpace; }
        }

        private void OnIsOutOfSpaceErrorEnabledChanged(bool isOutOfSpaceErrorEnabled)
        {
            // Repeated notifications with the same value are ignored.
            if (_isOutOfSpaceErrorEnabled != isOutOfSpaceErrorEnabled)
            {
                _isOutOfSpaceErrorEnabled = isOutOfSpaceErrorEnabled;
                if (!_isOutOfSpaceErrorEnabled)
                {
                    DisposeCurrentErrorAction();
                }
                else
                {
                    _assetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
                }
            }
        }

        private void DisposeCurrentErrorAction()
        {
            if (_throwErrorAction != null)
            {
                _throwErrorAction.Cancel();
                // Detaching stops this old action's completion from nulling the field once a newer
                // action has replaced it.
                _throwErrorAction.OnCompleted -= OnThrowErrorActionCompleted;
            }
        }

        protected override void HandleError(string error)
        {
            DisposeCurrentErrorAction();
            // The flags change even when the feature is off, so the scheduler records the error
            // state on every match.
            _assetModel.SchedulerClearFlag(AssetBundleScheduleFlags.OutOfSpace);
            _assetModel.SchedulerSetFlag(AssetBundleScheduleFlags.Error);
            if (!_isOutOfSpaceErrorEnabled) return;

            // ActionsPriorities.Error works out to 87.
            _throwErrorAction = new ExecuteMethodAction(ThrowError, ActionsPriorities.Error);
            _throwErrorAction.OnCompleted += OnThrowErrorActionCompleted;
            _actionsModel.AddAction(_throwErrorAction);
        }

        private void OnThrowErrorActionCompleted(IAction action)
        {
            // Clearing the field lets the next match queue a fresh action without cancelling this
            // finished one.
            _throwErrorAction.OnCompleted -= OnThrowErrorActionCompleted;
            _throwErrorAction = null;
        }

        private void ThrowError()
        {
            // The error's callback sets the OutOfSpace flag again, restoring the state that
            // HandleError cleared.
            ThrowErrorAction(Framework.Mvp.Models.Errors.AssetError.DeviceStorageFull.WithCallBack(() => { _assetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace); }, false), true);
        }

    }
}
