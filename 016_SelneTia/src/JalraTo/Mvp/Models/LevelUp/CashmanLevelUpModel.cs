/*
 * Tracks changes in the player's level and turns each rise into a cumulative level-up reward,
 * paced by a level-up animation. OnLevelChanged raises OnLevelUp at once, unless an animation is
 * playing or a reward is already queued; in that case it stores the newest reward in
 * _queuedReward. StartLevelUpAnimation and MarkLevelUpAnimationFinished bracket the animation and
 * disable the actions queue between them, and a finished animation promotes any queued reward.
 * SnapLevelUpAnimations ends the flow early and drops the queue. PreviousLevel and CurrentLevel
 * are the shared state from which every reward is computed.
 */
using SelneTia.Framework.Mvp.Models.LevelUp;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.LevelUp.Impl;
using JalraTo.Core.Animations.Snappable;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.DataContracts;
using LevelUpModel = SelneTia.Framework.Mvp.Models.LevelUp.Impl.LevelUpModel;

namespace JalraTo.Mvp.Models.LevelUp
{
	public class CashmanLevelUpModel : LevelUpModel, ICashmanLevelUpModel
	{
		public event Action<CumulativeLevelUpReward> LevelUpAnimationStarted;
		public event Action LevelUpdateForced;
		public event Action OnLevelUp;

		private bool _snapped;
		private CumulativeLevelUpReward _queuedReward;

		private Snapper _levelUpAnimationSnapper = new Snapper();

		public Snapper LevelUpAnimationsSnapper {
			get { return _levelUpAnimationSnapper; }
		}

		public bool LevelUpAnimationPlaying { get; private set; }

		private ActionsModel ActionsModel {
			get {
				return Get<ActionsModel>();
			}
		}

		public CumulativeLevelUpReward CurrentLevelUpReward { get; private set; }

		/// <summary>
		/// Zeroing both levels after ExitGame makes the next reported level a first reading in
		/// OnLevelChanged, so it becomes the baseline instead of producing a reward.
		/// </summary>
		public override void Reset() {
			base.Reset();
			ExitGame();

			int resetLevel = 0;

			PreviousLevel = resetLevel;
			CurrentLevel = resetLevel;
		}

		/// <summary>
		/// Sets both levels directly, so a reward can be shown for any range whether or not the
		/// player reached it.
		/// </summary>
		public void ApplyFakeReward(int previous, int current) {
			PreviousLevel = previous;
			CurrentLevel = current;
		}

		/// <summary>
		/// Dropping the queued reward and matching PreviousLevel to CurrentLevel leaves no pending
		/// level gap, so levels gained before exit produce no reward.
		/// </summary>
		public void ExitGame() {
			_queuedReward = null;
			ResetLevelUpFlow();
			PreviousLevel = CurrentLevel;
		}

		public void StartLevelUpAnimation() {
			UnityEngine.Debug.Log ("LevelUpModel.StartLevelUpAnimation CurrentReward = " + CurrentLevelUpReward);
			LevelUpAnimationPlaying = true;
			LevelUpAnimationStarted.Call(CurrentLevelUpReward);        
			ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.LevelingUp);
		}

		public void MarkLevelUpAnimationFinished() {
			UnityEngine.Debug.LogFormat ("LevelUpModel.MarkLevelUpAnimationFinished CurrentLlevel = {0} PreviousLevel = {1} _queuedReward = {2} LevelUpAnimationPlaying = {3}", CurrentLevel, PreviousLevel, _queuedReward, LevelUpAnimationPlaying);        
			// The flag is cleared before the playing check, so a call without a matching start
			// still re-enables the actions queue.
			ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LevelingUp);
			if (!LevelUpAnimationPlaying) {
				return;
			}

			if (_queuedReward != null) {
				LevelUpAnimationPlaying = false;

				// During a snap the queued reward is not promoted, and SnapLevelUpAnimations
				// clears it right afterwards.
				if (!_snapped) {
					CurrentLevelUpReward = _queuedReward;
					UnityEngine.Debug.LogFormat ("LevelUpModel.Update CurrentLevelUpReward #2 to {0}", CurrentLevelUpReward);
					OnLevelUp.Call();

					_queuedReward = null;
				}
			} else {
				ResetLevelUpFlow();                
			}
		}

		private void ResetLevelUpFlow() {
			UnityEngine.Debug.LogFormat ("LevelUpModel.ResetLevelUpFlow");
			CurrentLevelUpReward = null;
			LevelUpAnimationPlaying = false;
			ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LevelingUp);
		}

		public void SnapLevelUpAnimations() {
			UnityEngine.Debug.LogFormat ("LevelUpModel.SnapLevelUpAnimations");
			LevelUpAnimationsSnapper.Snap();

			_snapped = true;
			MarkLevelUpAnimationFinished();
			_snapped = false;

			PreviousLevel = CurrentLevel;
			CurrentLevelUpReward = _queuedReward = null;
		}

		public override CumulativeLevelUpReward Reward {
			get {
				int level = CurrentLevel;
				// Example: with PreviousLevel 5, CurrentLevel 8 and no current reward, levelsUp is
				// 3; if a reward for level 8 is current and the level reaches 10, the queued
				// reward gets levelsUp 2.
				int levelsUp = CurrentLevel - (CurrentLevelUpReward == null ? PreviousLevel : CurrentLevelUpReward.Level);
				long rewardAmount = RewardAmount;
				bool hasUnlockedBet = HasUnlockedBet;
				ICollection<IGameConfiguration> unlockedGames = UnlockedGames;
				return new CumulativeLevelUpReward(level, levelsUp, rewardAmount, hasUnlockedBet, unlockedGames);
			}
		}

		public override void Collect() {
			// Requires a current reward. Advancing PreviousLevel only to that reward's level keeps
			// any levels gained after it counted.
			PreviousLevel = CurrentLevelUpReward.Level;
		}

		private ICollection<IGameConfiguration> UnlockedGames {
			get {
				return GamesUnlockedAtLevels (PreviousLevel, CurrentLevel);
			}
		}

		private ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int currentLevel) {
			return Get<ICashmanGameModel> ().GamesUnlockedAtLevels (previousLevel, currentLevel);
		}

		protected override void OnLevelChanged(IPlayerExperience value) {
			UnityEngine.Debug.Log ("Level Up facebook flow: " + this.Get<IApplicationFlowModel>().IsFacebookFlowEnabled.Value);
				
			// A drop in level or an enabled Facebook flow resyncs both levels, so no reward is
			// produced.
			if (IsLevelDown(CurrentLevel, value.Level) || this.Get<IApplicationFlowModel> ().IsFacebookFlowEnabled.Value) {
				CurrentLevel = value.Level;
				PreviousLevel = value.Level;
			} else if (value.Level > CurrentLevel) {
				CurrentLevel = value.Level;

				// PreviousLevel 0 marks a first reading after Reset, so the new level is taken as
				// the baseline and the equality check below returns without a reward.
				if (PreviousLevel == 0) {
					PreviousLevel = value.Level;
				}

				if (CurrentLevel == PreviousLevel) {
					return;
				}

				if (!LevelUpAnimationPlaying && _queuedReward == null) {
					// Clearing first makes Reward measure levelsUp from PreviousLevel rather than
					// from an older reward's level.
					CurrentLevelUpReward = null;
					CurrentLevelUpReward = Reward;
					OnLevelUp.Call();
				}
				else {
					// Only the newest queued reward is kept, and it replaces any earlier one.
					_queuedReward = Reward;
				}
			}
		}

		public override void ForceLevelUpdate() {
			base.ForceLevelUpdate();
			LevelUpdateForced.Call();
		}
	}

	public static class CumulativeLevelUpRewardExtensions
	{
		/// <summary>
		/// A reward belongs in the popup only when it unlocks a bet or games; a level or amount
		/// increase alone is not enough.
		/// </summary>
		public static bool HasToBeDisplayedInLevelUpPopup(this CumulativeLevelUpReward reward)
		{
			return reward.HasUnlockedBet || reward.HasUnlockedGames;
		}
	}
}
