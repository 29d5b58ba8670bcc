/*
 * Presents one mission objective to a view: Initialize binds the objective, hooks its completion
 * and the lock flag, and stores the handler used for reward animations. Subscriptions to
 * ObjectiveUpdate and RewardsUnlocked are passed straight through to the bound objective.
 * RewardsCollect raises RewardsCollectStarted and asks the missions model to collect the
 * uncollected rewards. On success it syncs coins with the wallet and raises
 * RewardsReadyForAnimating; on failure it logs and raises an error. Initialize must run before any
 * event subscription, reward property or animation call, because each of them reads the objective
 * or the handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Missions;
using System.Linq;
using UnityEngine;
using CashmanEventLogger = SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class CashmanMissionObjectivePresenter : PresenterBehaviour, IDisposable
	{
		/// <summary>
		/// Both accessors add or remove the handler on _objective.Value itself, so subscribing
		/// before Initialize has no objective to attach to, and handlers stay on whichever
		/// objective was bound at subscription time.
		/// </summary>
		public event Action ObjectiveUpdate
		{
			add
			{
				_objective.Value.Updated += value;
			}
			remove
			{
				_objective.Value.Updated -= value;
			}
		}

		public event Action<IEnumerable<IReward>> RewardsUnlocked
		{
			add
			{
				_objective.Value.RewardsUnlocked += value;
			}
			remove
			{
				_objective.Value.RewardsUnlocked -= value;
			}
		}

		public event Action ObjectiveCompleted;
		public event Action RewardsCollectStarted;
		public event Action RewardsReadyForAnimating;
		public event Action RewardsCollectFailed;
		public event Action RewardsCollectCompleted;
		public event Action ViewRefreshStatus;

		public MutableBindableProperty<bool> ViewInteractable = new MutableBindableProperty<bool>(true);
		public MutableBindableProperty<bool> IsLocked = new MutableBindableProperty<bool>(false);

		private readonly MutableBindableProperty<IObjective> _objective = new MutableBindableProperty<IObjective>();
		private Func<RewardType, IPromise> _rewardAnimationHandler;
		private string _coinRewardTextValue = string.Empty;

		/// <summary>
		/// Curried filter: _predicatRewardType(RewardType.Coins) yields a predicate that is true
		/// only for rewards whose Type is Coins.
		/// </summary>
		private readonly Func<RewardType, Func<IReward, bool>> _predicatRewardType = rewardType => reward => reward.Type == rewardType;

		public BindableProperty<IObjective> Objective => _objective;

		public bool IsCompletedAndCollected => _objective.Value.IsCompletedAndCollected();

		public bool HasRewardsUncollected => _objective.Value.UncollectedRewards.Any();

		public bool HasRewardsTypeCoin => GetObjectiveRewardsOfType(RewardType.Coins).Any();

		public string CoinRewardTextValue
		{
			get
			{
				// The empty string means "not computed yet", so the text is cached after the first
				// success. If there is no coin reward or TryGetCoinValue fails, it is retried on
				// every read. With comma grouping, a coin value of 12500 becomes "12,500".
				if (_coinRewardTextValue == string.Empty)
				{
		           	var firstCoinReward = GetObjectiveRewardsOfType(RewardType.Coins).FirstOrDefault();
		           	if(firstCoinReward != null && firstCoinReward.TryGetCoinValue(out var coinValue))
		               _coinRewardTextValue = coinValue.ToString("N0");
				}
				return _coinRewardTextValue;
			}

		}

		private IEnumerable<IReward> GetObjectiveRewardsOfType(RewardType rewardType) =>
			_objective.Value.Rewards.Where(_predicatRewardType(rewardType));

		private CashmanMissionsModel MissionsModel => Locator.Get<CashmanMissionsModel>();

		public void Initialize(IObjective objective, bool isLocked, Func<RewardType, IPromise> rewardAnimationHandler)
		{
			_objective.Value = objective;
			_objective.Value.Completed += OnObjectiveCompleted;
			_rewardAnimationHandler = rewardAnimationHandler;
			IsLocked.Value = isLocked;
			// AddListenerAndCallIt runs OnIsLockedChanged at once, so ViewRefreshStatus fires
			// during Initialize for the initial lock state and again on each later change.
			IsLocked.AddListenerAndCallIt(OnIsLockedChanged);
		}

		private void OnIsLockedChanged(bool isLocked)
		{
			ViewRefreshStatus?.Call();
		}

		private void OnObjectiveCompleted(IEnumerable<IReward> rewards)
		{
		    ObjectiveCompleted?.Call();
		}

		public void RewardsCollect()
		{
			RewardsCollectStarted?.Call();

			// Only the uncollected rewards are sent. Success leads to the wallet sync, and failure
			// goes to the error path.
			MissionsModel.CollectRewards(Objective.Value.UncollectedRewards)
				.Then(OnRewardCollectSuccess)
				.Fail(ThrowErrorOnCollectRewardsFailed);
		}

		private void OnRewardCollectSuccess()
		{
			MissionsModel.SyncroniseRewardCoinsWithWallet(Objective.Value.CollectedRewards);
			RewardsReadyForAnimating?.Call();
		}
		
		public void RewardCollectionComplete()
		{
			RewardsCollectCompleted?.Call();
		}

		private void ThrowErrorOnCollectRewardsFailed(Exception error)
		{
			EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.Error, error);
			// RewardsCollectFailed is not raised here; it is attached as the error's callback and
			// fires only when that callback is invoked.
			ThrowError(Error.InvalidBonus.WithCallBack(() => RewardsCollectFailed?.Call()));
		}

		public IPromise DoRewardAnimation(RewardType rewardType)
		{
			// The handler comes from Initialize. Before Initialize the field is null, so invoking
			// it throws NullReferenceException.
			return _rewardAnimationHandler(rewardType);
		}
		
		/// <summary>
		/// Undoes the Completed subscription made in Initialize, flushes the bindable listeners and
		/// drops the subscribers of the collection and refresh events.
		/// </summary>
		public void Dispose()
		{
			_objective.Value.Completed -= OnObjectiveCompleted;
			ViewInteractable.FlushListeners();
			Objective.FlushListeners();

			RewardsCollectStarted = null;
			RewardsCollectFailed = null;
			RewardsCollectCompleted = null;
			RewardsReadyForAnimating = null;
			ViewRefreshStatus = null;
		}

	}
}
