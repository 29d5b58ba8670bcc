/*
 * Wraps the missions service from CoreTechContext, re-raising its missions-added, progress and
 * rewards-unlocked events as this model's own events. It keeps two bindable selections: the
 * current mission, which is the live mission ending soonest, and the coming-soon mission, which is
 * the pending mission starting soonest. Synchronize recomputes both. When the current mission
 * changes, completion handlers move from the old mission to the new one, so objective and mission
 * completion raise events and show notifications. Service polling starts when init data arrives
 * through the router and stops in CleanCache or Reset.
 */
namespace SelneTia.Cashman.Models.Missions
{
	using SelneTia.CyleBex.Domains.Missions;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.JalraTo.Core.Extensions.CSharp;
	using SelneTia.JalraTo.Mvp.Models.Notifications;
	using SelneTia.JalraTo.Core.Extensions.Unity;
	using System.Collections.Generic;
	using System.Linq;
	using SelneTia.JalraTo.Core.Extensions;
	using SelneTia.CyleBex.Core.Logging;
	using System;
	using SelneTia.Framework.Mvp.Models.Wallet;
	using SelneTia.JalraTo.Mvp.Models.Analytics;
	using SelneTia.CyleBex.Integration.Missions.v2;
	using SelneTia.CyleBex.DataContracts.Missions;
	using SelneTia.Framework.Mvp;
	using SelneTia.CyleBex.Core.Promises;
	using IMission = SelneTia.CyleBex.Domains.Missions.IMission;
	
	public class CashmanMissionsModel : Model, ICashmanMissionsModel
	{
		public event Action<IMissionProgressPush> MissionProgressUpdated;
		public event Action<IEnumerable<IReward>> RewardsUnlocked;
		public event Action MissionAdded;
		public event Action ObjectiveComplete;
		public event Action MissionComplete;
		public event Action RewardsCollectedSuccess;
		public event Action<Exception> RewardsCollectedFailed;
		
		public IEnumerable<IMission> Missions { get { return MissionsApi.Missions; } }
		
		public IEnumerable<IMission> CurrentMissions { get { return MissionsApi.CurrentMissions; } }
		
		readonly MutableBindableProperty<IMission> _comingSoonMission = new MutableBindableProperty<IMission>();
		readonly MutableBindableProperty<IMission> _currentMission = new MutableBindableProperty<IMission>();

		public BindableProperty<IMission> CurrentMission { get { return _currentMission; } }
		
		public bool HasCurrentMission { get { return _currentMission.Value != null; } }
		
		private void GetCurrentMission()
		{
			// Drops current missions with no time left and orders the rest by remaining time, so
			// First is the one ending soonest; with missions at 0s, 30s and 2h left, the 0s one is
			// excluded and the 30s one is picked.
			IOrderedEnumerable<IMission> CurrentMissions = MissionsApi.CurrentMissions
				.Where(mission => mission.Lifecycle.UntilEnd.TotalSeconds > 0.0)
				.OrderBy(mission => mission.Lifecycle.UntilEnd);
			
			if( CurrentMissions.Count() > 0 )
			{
				IMission currentMission = CurrentMissions.First();
				
				// When the same mission instance is already selected, this returns early and skips
				// a pointless unbind and rebind.
				if( _currentMission.Value != null && _currentMission.Value == currentMission )
				{
					return;
				}
				
				// Unbinding must come before the assignment because CurrentMissionUnBind reads
				// CurrentMission.Value; run afterwards, it would detach from the new mission and
				// leave the old mission's handlers attached.
				CurrentMissionUnBind();
				
				_currentMission.Value = currentMission;
				
				CurrentMissionBind();
			}
			else
			{
				// This unbind runs before the value is cleared for the same reason; once the value
				// is null, CurrentMissionUnBind returns without detaching anything.
				CurrentMissionUnBind();
				
				_currentMission.Value = null;
			}
		}
		
		public BindableProperty<IMission> ComingSoonMission { get { return _comingSoonMission; } }
		
		public bool HasComingSoonMission { get{ return _comingSoonMission.Value != null; } }
		
		/// <summary>
		/// Of the missions in State.Pending, picks the one that starts soonest; null when there are
		/// none.
		/// </summary>
		private void GetCommingSoonMission()
		{
			IOrderedEnumerable<IMission> futureMissions = Missions
				.Where(mission => mission.Lifecycle.State == State.Pending)
				.OrderBy (mission => mission.Lifecycle.UntilStart);
			
			if (futureMissions.Count () > 0) {
				_comingSoonMission.Value = futureMissions.First ();
			} else {
				_comingSoonMission.Value = null;
			}
		}
		
		IMissionsService MissionsApi { get { return CoreTechContext.Missions; } }
		
		ICashmanNotificationsModel NotificationModel { get { return Get<ICashmanNotificationsModel>(); } }
		
		IWalletModel WalletModel { get { return Get<IWalletModel> (); } }
		
		ICashmanAnalyticsModel AnalyticsModel { get { return Get<ICashmanAnalyticsModel>(); } }
		
		/// <summary>
		/// Subscribes to init data here, and polling begins only in OnInitData.
		/// </summary>
		protected override void Initialize()
		{
			CoreTechContext.Router.Subscribe<IInitData> (OnInitData);
			
			MissionsApi.MissionsAdded += OnMissionAdded;
			
			MissionsApi.MissionProgressUpdated += OnMissionProgressUpdated;
			
			MissionsApi.RewardsUnlocked += OnRewardsUnlocked;
		}
		
		/// <summary>
		/// Clears both selections, taking the handlers off the last current mission first so
		/// GetCurrentMission can bind a new one cleanly.
		/// </summary>
		public void CleanCache()
		{
			_comingSoonMission.Value = null;
			CurrentMissionUnBind();
			_currentMission.Value = null;
			
			// Stopping the service's polling is undone only by the next OnInitData.
			MissionsApi.StopUpdating();
		}
		
		public override void Reset ()
		{
			CleanCache();
		}
		
		void OnInitData(IInitData data)
		{
			MissionsApi.StartUpdating(startImmediately: true); ;
		}
		
		/// <summary>
		/// Returns a separate promise that resolves without the missions data and forwards any
		/// failure; selections are not refreshed here, so callers run Synchronize afterwards.
		/// </summary>
		public IPromise UpdateOnce(int? gameId)
		{
			IPromise outcome = new Promise();
			MissionsApi.UpdateOnce (gameId).Then (missionsData => {
				outcome.Dispatch();
			}).Fail(outcome.ReportFail);
			return outcome;
		}
		
		private void OnMissionAdded(IEnumerable<IMission> missionsAdded)
		{
			MissionAdded.Call();
		}

		private void OnMissionProgressUpdated(IMissionProgressPush missionProgressPush)
		{
			MissionProgressUpdated.Call(missionProgressPush);
		}
		
		/// <summary>
		/// Both selections are computed independently from the service's lists, so this order does
		/// not affect the result.
		/// </summary>
		public void Synchronize()
		{
			GetCommingSoonMission();
			
			GetCurrentMission();
		}
		
		/// <summary>
		/// True only when the service holds no missions at all, whatever their state.
		/// </summary>
		public bool HasMissionsInactive { get { return Missions.Any() == false; } }
		
		public bool HasActiveMissions { get { return CurrentMissions.Any(); } }
		
		public bool HasCurrentMissionComplete { get { return HasCurrentMission && CurrentMission.Value.IsCompleted(); } }
		
		public bool HasCurrentMissionCompletedAndCollected { get { return HasCurrentMission && CurrentMission.Value.IsCompletedAndCollected(); } }
		
		/// <summary>
		/// The mission is enumerated as its objectives; each objective's Completed and the
		/// mission's own Completed get handlers. Bind and UnBind must stay paired, or a handler
		/// attached twice fires twice.
		/// </summary>
		void CurrentMissionBind()
		{
			if( CurrentMission.Value == null )
			{
				return;
			}
			
			CurrentMission.Value.ForEach(objective => {
				objective.Completed += OnObjectiveCompleted;
			});
			
			CurrentMission.Value.Completed += OnMissionCompleted;
		}
		
		void CurrentMissionUnBind()
		{
			if( CurrentMission.Value == null )
			{
				return;
			}
			
			CurrentMission.Value.ForEach (objective => {
				objective.Completed -= OnObjectiveCompleted;
			});
			
			CurrentMission.Value.Completed -= OnMissionCompleted;
		}
		
		/// <summary>
		/// Raises ObjectiveComplete first, then picks the notification: if this objective finished
		/// the whole mission, the mission notification (isObjectiveCompleted false) is shown
		/// instead of the objective one.
		/// </summary>
		void OnObjectiveCompleted(IEnumerable<IReward> rewards)
		{
			ObjectiveComplete.Call();
			
			if( CurrentMission.Value.IsCompleted() == true )
			{				
				NotificationMissionComplete();
			}
			else
			{
				NotificationObjectiveComplete();
			}
		}
		
		void OnMissionCompleted(IEnumerable<IReward> rewards)
		{
			MissionComplete.Call();
		}
		
		void OnRewardsUnlocked(IEnumerable<IReward> rewards)
		{
			RewardsUnlocked.Call (rewards);
		}
		
		void NotificationObjectiveComplete()
		{
			NotificationModel.ShowMissionNotification (isObjectiveCompleted: true);
		}

		void NotificationMissionComplete()
		{
			NotificationModel.ShowMissionNotification (isObjectiveCompleted: false);
		}
		
		public bool HasCurrentMissionUncollectedRewards { get { return HasCurrentMissionUncollectedMissionsRewards || HasCurrentMissionUncollectedObjectiveRewards; } }
		
		public bool HasCurrentMissionUncollectedMissionsRewards { get { return HasCurrentMission && CurrentMission.Value.HasUncollectedRewards(); } }
		
		/// <summary>
		/// Counts the current mission's objectives that still have uncollected rewards; any count
		/// above zero makes this true.
		/// </summary>
		public bool HasCurrentMissionUncollectedObjectiveRewards { get { return HasCurrentMission && CurrentMission.Value.Count (CoreTechExtensions.HasUncollectedRewards) > 0; } }
		
		/// <summary>
		/// On success, raises RewardsCollectedSuccess before resolving the returned promise; on
		/// failure, logs to analytics, raises RewardsCollectedFailed and rejects with the same
		/// exception.
		/// </summary>
		public IPromise CollectRewards(IEnumerable<IReward> rewards)
		{
			IPromise outCome = new Promise ();
			MissionsApi.CollectRewards(rewards).Then(() => {
				RewardsCollectedSuccess.Call();
				outCome.Dispatch();
			}).Fail(ex => {
				AnalyticsModel.LogMissionRewardCollectFailed(rewards);
				RewardsCollectedFailed.Call(ex);
				outCome.ReportFail(ex);
			});
			return outCome;
		}
		
		/// <summary>
		/// Only coin rewards with a readable value move the wallet's display balance; for rewards
		/// of 500 coins, a non-coin item and a coin reward with no readable value, the display
		/// rises by 500.
		/// </summary>
		public void SyncroniseRewardCoinsWithWallet(IEnumerable<IReward> rewards)
		{
			IEnumerable<IReward> coinRewards = rewards.Where(reward => reward.Type == RewardType.Coins);

			foreach (IReward reward in coinRewards)
			{
				if (reward.TryGetCoinValue (out long coinValue))
				{
					WalletModel.IncrementDisplayBalance(amount: coinValue);
				}
			}
		}
		
		/// <summary>
		/// Writes the mission count, then each objective condition's type and relational operator,
		/// at debug level.
		/// </summary>
		void LogMissions(IMissionsData missionsData)
		{
			Log.Debug (this, $"Mission: {missionsData.Missions.Count} {missionsData.Missions}");
			foreach (IMission mission in missionsData.Missions)
			{
				foreach (IMissionObjective missionObjective in mission.Objectives )
				{
					foreach (IRequirement requirement in missionObjective.Conditions)
					{
						Log.Debug (this, $" Requirements {requirement.Type} {requirement.RelationalOperator}");
					}
				}
			}
		}
	}
}
