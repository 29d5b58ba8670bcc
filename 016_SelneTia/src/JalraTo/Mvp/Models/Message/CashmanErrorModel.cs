/*
 * Links the error display to the other models. While an error is showing, the actions queue gets a
 * disabled flag and the asset scheduler loses its Error flag. Both flags revert when the error
 * hides. The class also follows network reachability and holds a switch for automatic out-of-space
 * errors.
 */
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Errors.Impl;

namespace SelneTia.JalraTo.Mvp.Models.Message
{
	public class CashmanErrorModel : ErrorModel, ICashmanErrorModel
	{
		/// <summary>
		/// Starts true, so automatic out-of-space errors stay allowed until
		/// SetAutomaticOutOfSpaceErrorDisplayingAllowed(false) is called.
		/// </summary>
		private readonly MutableBindableProperty<bool> _isOutOfSpaceErrorEnabled = new MutableBindableProperty<bool>(true);
		
		public CashmanErrorModel()
		{
		}

		private IActionsModel ActionsModel { get { return Get<IActionsModel>(); } }
		private IAssetModel AssetModel { get { return Get<IAssetModel>(); } }
		private INetworkReachability NetworkReachability { get { return CoreTechContext.NetworkReachability; } }
		
		
		public BindableProperty<bool> IsOutOfSpaceErrorEnabled { get { return _isOutOfSpaceErrorEnabled; } }
		
		protected override void Initialize()
		{
			base.Initialize();
			IsDisplayingError.OnChange += OnDisplayingErrorChanged;
			// Applies the current reachability once before subscribing, so the model matches the
			// network even if no change event ever fires.
			NetworkReachabilityChanged(NetworkReachability.IsInternetReachable);
			NetworkReachability.ReachabilityChanged += NetworkReachabilityChanged;
		}

		protected override void Dispose()
		{
			base.Dispose();
			// Both handlers are removed, so a disposed model no longer flips the queue or
			// scheduler flags.
			IsDisplayingError.OnChange -= OnDisplayingErrorChanged;
			NetworkReachability.ReachabilityChanged -= NetworkReachabilityChanged;
		}

		public void ForceReset()
		{
			Reset();
		}
		
		public void SetAutomaticOutOfSpaceErrorDisplayingAllowed(bool enabled)
		{
			_isOutOfSpaceErrorEnabled.Value = enabled;
		}
		
		void OnDisplayingErrorChanged(bool isDisplayingError)
		{
			if (isDisplayingError)
			{
				ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.DisplayingError);
				AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.Error);
			}
			else
			{
				ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.DisplayingError);
				AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.Error);		
			}
		}
	}
}
