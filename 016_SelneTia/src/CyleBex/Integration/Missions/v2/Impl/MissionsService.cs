/*
 * Keeps a missions model in sync with server data and exposes it through the missions reader
 * interface. The constructor subscribes handlers on the data router for init data, game
 * configurations, missions, quests, progress pushes and uncollected-reward lists, and each handler
 * writes into the model. A user change resets the model, and a completed mission or objective
 * triggers a refresh of uncollected rewards; callers that ask while a refresh is pending share one
 * promise. Most reader members and events delegate straight to the model, and the model's time
 * frame sets the polling period of the periodic updater base.
 */
namespace SelneTia.CyleBex.Integration.Missions.v2.Impl
{
	using SelneTia.CyleBex.Core.Promises;
	using SelneTia.CyleBex.Core;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.CyleBex.DataContracts.Missions;
	using SelneTia.CyleBex.Domains.Missions;
	using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
	using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
	using SelneTia.CyleBex.Integration.Atlas;
	using SelneTia.CyleBex.Integration.Faye;
	using SelneTia.CyleBex.Integration.Reachability;
	using SelneTia.CyleBex.Integration.Routing;
	using SelneTia.CyleBex.Integration.Session;
	using SelneTia.CyleBex.Integration.Session.Impl;
	using SelneTia.CyleBex.Integration.User;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using IMission = SelneTia.CyleBex.Domains.Missions.IMission;
	using IQuest = SelneTia.CyleBex.Domains.Missions.IQuest;
    
    /// <summary>
    /// The base class drives polling through the overridden CallDelegate, and its controller also
    /// schedules the one-off requests made here.
    /// </summary>
    internal sealed class MissionsService : PeriodicUpdater, IMissionsService
	{
		private readonly IAtlasService	_atlas;
		private readonly IDataRouterService _router;
		private readonly IMissionsWriter _model;
		
		/// <summary>
		/// Pending refresh shared by every RefreshUncollectedRewards call made while it is in
		/// flight; it is null when idle and reset in Finally once the request settles.
		/// </summary>
		private IPromise _refreshRewardPromise;

		public MissionsService( IMissionsWriter model, IAtlasService atlas, IDataRouterService router, IUpdateController controller, INetworkReachability networkReachability, IFayeService faye, IUserService user ) : base( controller, networkReachability, faye )
		{
			_model		= model;

			_atlas		= atlas;
			_router		= router;

			// Any user change clears the model, and the new user passed in is not used.
			user.UserChanged += player => _model.DoReset();

			_router.Subscribe<IInitData>(OnInitData);
			_router.Subscribe<IGamesConfiguration>(OnGamesConfigurationUpdate);
			_router.Subscribe<IMissionsData>( OnMissionsData );
			_router.Subscribe<IQuestsData>( OnQuestsData );
			
			_router.Subscribe<IMissionProgressPush>( OnMissionProgressReceived );
			_router.Subscribe<IEnumerable<IUncollectedReward>>(OnUncollectedRewardsReceived);
			// Each completion starts a refresh and discards the returned promise; repeated
			// completions while one is pending reuse the same request.
			_model.MissionOrObjectiveCompleted += () => RefreshUncollectedRewards();

			// This goes through this class's TimeFrameUpdated, which forwards to the model, so
			// every new time frame from the model becomes the polling Period.
			TimeFrameUpdated += span => Period = span;
		}
		/// <summary>
		/// Starts with an empty handler, so OnMissionProgressReceived can raise it without a null
		/// check.
		/// </summary>
		private event Action<IMissionProgressPush> _missionProgressUpdated = e => { };
		public event Action<IMissionProgressPush> MissionProgressUpdated
		{
			add { _missionProgressUpdated += value; }
			remove { _missionProgressUpdated -= value; }
		}

		public IPromise CollectReward( IReward reward )
		{
			return CollectRewards( new[]{reward} );
		}

		public IPromise CollectRewards(IEnumerable<IReward> rewards)
		{
			var outcome = new Promise();
			// Rewards with no uncollected entry in the model, or whose entry has no id, are left
			// out of the request; with three rewards where one has no entry, two ids are sent.
			var rewardIds =
				rewards.Select(r => _model.GetUncollectedReward(r))
					.Where(r => r != null && r.UncollectedRewardId != null)
					.Select(r => r.UncollectedRewardId.Value)
					.ToList();
			_atlas.CollectRewards( rewardIds )
				.Then( ( IRewardsCollectedData data ) =>
				{
					// The model is changed only after the server confirms, and it receives the
					// full rewards list as given; on failure only outcome fails.
					_model.Collect( rewards );
					outcome.Dispatch();
				})
				.Fail( outcome.ReportFail );
			return outcome;
		}

		/// <summary>
		/// While a refresh is pending, this returns that same promise instead of scheduling another
		/// game update request.
		/// </summary>
		public IPromise RefreshUncollectedRewards()
		{
			if (_refreshRewardPromise != null)
				return _refreshRewardPromise;
			_refreshRewardPromise = new Promise();
			// The IGameUpdate result is not read here, and the promise only signals completion;
			// Finally clears the field so the next call starts a new request.
			controller.ScheduleOnce( () => _atlas.GameUpdateCall( new GameUpdateRequest { UncollectedRewards = true } )
				.Then( (IGameUpdate data) => _refreshRewardPromise.Dispatch() )
				.Fail(_refreshRewardPromise.ReportFail)
				.Finally( () => _refreshRewardPromise = null ) );

			return _refreshRewardPromise;
		}

		private void OnUncollectedRewardsReceived(IEnumerable<IUncollectedReward> rewards)
		{
			_model.Update(rewards);
		}
		private void OnQuestsData( IQuestsData data )
		{
			_model.Update( data.Quests );
		}
private void OnMissionsData( IMissionsData data )
		{
			_model.Update( data.Missions );
		}

		private void OnInitData( IInitData initData )
		{
			_model.Update( initData.Settings.MissionsConfiguration );
		}

		private void OnGamesConfigurationUpdate( IGamesConfiguration gamesCfg )
		{
			_model.Update( gamesCfg );
		}

		/// <summary>
		/// When the push carries user data, it is republished on the router before the model
		/// update, and the local event is raised last with the same push.
		/// </summary>
		private void OnMissionProgressReceived( IMissionProgressPush data )
		{
			if( data.User != null)
				_router.Publish( data.User );
			_model.Update( data );
			_missionProgressUpdated( data );
		}

		#region SessionObject Implementation
		/// <summary>
		/// The periodic poll asks for missions with a null game id, whereas UpdateOnce passes the
		/// id it was given.
		/// </summary>
		protected override IBasePromise CallDelegate()
		{
			return ((IAtlas)_atlas).GetMissions( null );
		}

		/// <summary>
		/// The local CallDelegate shadows the override for this call only; outcome settles with the
		/// fetch for gameId, and its success starts a rewards refresh.
		/// </summary>
		public IPromise<IMissionsData> UpdateOnce( int? gameId )
		{
			var outcome = new Promise<IMissionsData>();
			controller.ScheduleOnce( CallDelegate );
			outcome.Then( OnUpdateSuccess );
			return outcome;

			IBasePromise CallDelegate()
			{
				return ((IAtlas)_atlas).GetMissions( gameId )
					.Then( outcome.Dispatch )
					.Fail( outcome.ReportFail );
			}

			void OnUpdateSuccess(IMissionsData data)
			{
				RefreshUncollectedRewards();
			}
		}
		#endregion

		#region IMissionsReader
		/// <summary>
		/// All reader members below forward to the model, and event add and remove pass handlers
		/// straight to the model's events, so the model holds the subscriptions.
		/// </summary>
		public IEnumerator<IMission> GetEnumerator()
		{
			return _model.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _model.GetEnumerator();
		}

		public IEnumerable<IMission> GetCurrentMissionsForGame( IGameConfiguration game )
		{
			return _model.GetCurrentMissionsForGame( game );
		}

		public IEnumerable<IObjective> GetObjectivesForGame( IGameConfiguration game )
		{
			return _model.GetObjectivesForGame( game );
		}
		
		public IEnumerable<IQuest> Quests => _model.Quests;

		public IEnumerable<IMission> Missions => _model.Missions;
		public IEnumerable<IMission> CurrentMissions => _model.CurrentMissions;
		public IEnumerable<IQuest> CurrentQuests => _model.CurrentQuests;
		
		public IEnumerable<IReward> OrphanedRewards => _model.OrphanedRewards;

		public event Action<IEnumerable<IMission>> MissionsRemoved
		{
			add { _model.MissionsRemoved += value; }
			remove { _model.MissionsRemoved -= value; }
		}

		public event Action<IEnumerable<IMission>> MissionsAdded
		{
			add { _model.MissionsAdded += value; }
			remove { _model.MissionsAdded -= value; }
		}

		public event Action<IEnumerable<IQuest>> QuestsRemoved
		{
			add { _model.QuestsRemoved += value; }
			remove { _model.QuestsRemoved -= value; }
		}

		public event Action<IEnumerable<IQuest>> QuestsAdded
		{
			add { _model.QuestsAdded += value; }
			remove { _model.QuestsAdded -= value; }
		}

		public event Action<TimeSpan> TimeFrameUpdated
		{
			add { _model.TimeFrameUpdated += value; }
			remove { _model.TimeFrameUpdated -= value; }
		}

		public event Action Reset
		{
			add { _model.Reset += value; }
			remove { _model.Reset -= value; }
		}

		public event Action Updated
		{
			add { _model.Updated += value; }
			remove { _model.Updated -= value; }
		}

		public bool IsCollected(IReward reward)
		{
			return _model.IsCollected(reward);
		}

		public bool IsAvailableToCollect(IReward reward)
		{
			return _model.IsAvailableToCollect(reward);
		}

		public bool IsReceived(IReward reward)
		{
			return _model.IsReceived(reward);
		}

		public IUncollectedReward GetUncollectedReward(IReward reward)
		{
			return _model.GetUncollectedReward(reward);
		}

		public event Action<IEnumerable<IReward>> RewardsUnlocked
		{
			add { _model.RewardsUnlocked += value; }
			remove { _model.RewardsUnlocked -= value; }
		}

		public IEnumerable<IReward> UncollectedRewards => _model.UncollectedRewards;
		public IEnumerable<IReward> CollectedRewards => _model.CollectedRewards;
		public IEnumerable<IReward> UnlockedRewards => _model.UnlockedRewards;

		public event Action RewardsUpdated
        		{
        			add { _model.RewardsUpdated += value; }
        			remove { _model.RewardsUpdated -= value; }
        		}
        #endregion
	}
}
