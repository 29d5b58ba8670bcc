/*
 * Turns the user's raw experience into a level and a 0-to-1 progress fraction for the experience
 * bar. While enabled, the presenter listens to the user model's experience and recomputes on every
 * change. It also computes once on enable so the bar starts out current. It finds the current and
 * next level entries in the configured level list and places the raw XP between their thresholds.
 * The navigation methods only dispatch state machine triggers.
 */
using System;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class UserExperience : IUserExperience
	{
		private int _level;
		private float _percentage;

		public UserExperience(int level, float percentage)
		{
			_level = level;
			_percentage = percentage;
		}

		public int Level
		{
			get { return _level; }
		}

		public float Percentage
		{
			get { return _percentage; }
		}
	}

	public class ExperienceBarPresenter : PresenterBehaviour, IEnterStateHandler
	{
		private readonly MutableBindableProperty<IUserExperience> _experience = new MutableBindableProperty<IUserExperience>();

		public BindableProperty<IUserExperience> UserExperience
		{
			get { return _experience; }
		}

		public event Action OnEnterStateEvent;

		private GameModel GameModel
		{
			get { return Locator.Get<GameModel>(); }
		}

		protected virtual GdkModel GdkModel
		{
			get { return Locator.Get<GdkModel>(); }
		}

		protected virtual IUserModel UserModel
		{
			get { return Locator.Get<IUserModel>(); }
		}

		public void ToLoyalty()
		{
			this.Dispatch(StateMachineEvents.Triggers.ToLoyalty, null);
		}

		public void ToSettings()
		{
			this.Dispatch(StateMachineEvents.Triggers.ToSettings, null);
		}

		public void ToLobby()
		{
			this.Dispatch(StateMachineEvents.Triggers.BackToLobby, null);
		}

		public void OnEnterState()
		{
			// An event with no subscribers is null, so invoking it here needs at least one handler
			// attached.
			this.OnEnterStateEvent();
		}

		private void OnEnable()
		{
			UserModel.UserExperience.OnChange += OnUserExperienceChanged;

			OnUserExperienceChanged(UserModel.UserExperience.Value);
		}

		private void OnDisable()
		{
			UserModel.UserExperience.OnChange -= OnUserExperienceChanged;
		}

		private void OnUserExperienceChanged(IPlayerExperience value)
		{
			float percentage;

			if (!IsMaxLevel(value.Level))
			{
				var current = GetLevelByValue(value.Level);
				var next = GetLevelByValue(value.Level + 1);

				// InverseLerp clamps to the 0 to 1 range. For example, if the current level starts
				// at 100 XP and the next at 300, then 250 XP gives 0.75.
				percentage = Mathf.InverseLerp(current.Xp, next.Xp, value.Xp);
			}
			else
			{
				// The top level has no next threshold to measure against, so the bar shows full.
				percentage = 1;
			}

			_experience.Value = new UserExperience(value.Level, percentage);
		}

		private ILevel GetLevelByValue(int value)
		{
			var list = UserModel.UserLevels.Value;

			for (var i = 0; i < list.Count; i++)
			{
				if (list[i].Number == value)
				{
					return list[i];
				}
			}

			// Reached when the level number, or the next number up, has no entry in the configured
			// list.
			throw new Exception(this + " level didn't match any configured levels");
		}

		private bool IsMaxLevel(int level)
		{
			var list = UserModel.UserLevels.Value;

			for (var i = 0; i < list.Count; i++)
			{
				// Any configured level numbered above the given one means it is not the maximum.
				// With an empty list, every level counts as the maximum.
				if (list[i].Number > level)
				{
					return false;
				}
			}

			return true;
		}
	}
}
