/*
 * Wraps one mutable player record and turns its merges into events, alongside the player profile,
 * social accounts and language choice. Update compares account and token before and after a merge,
 * and SetLanguage maps a requested language onto what the app supports.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.User.Impl;
using System;

namespace SelneTia.CyleBex.Domains.User
{
	public class UserManager : IMutableUserManager
	{
		private readonly IMutablePlayer _gameAccount;
		public IPlayer GameAccount => _gameAccount;
		public IPlayerProfile PlayerProfile { get; private set; }
		public string PreferredLanguage { get; private set; }
		public string AppPreferredLanguage { get; private set; }
		public ILanguageConstraint LanguageConstraint { get; set; }

		public event Action ApiTokenRefreshed;
		public event Action Updated;
		public event Action UserChanged;
		public event Action LanguageUpdated;

		public UserManager() : this(new PlayerData()) { }

		public ISocialAccountsManager SocialAccounts { get; } = new SocialAccountsManager();

		internal UserManager(IMutablePlayer player)
		{
			_gameAccount = player;
		}

		public void SetPlayerProfile(IPlayerProfile profile)
		{
			PlayerProfile = profile;
		}

		public void Update(IPlayer player)
		{
			// Snapshots taken before the merge; only one of UserChanged and ApiTokenRefreshed
			// fires, an account change winning, and nothing fires if the merge changed no field.
			var tok = GameAccount.ApiToken;
			var acc = GameAccount.GameAccountId;

			if (!_gameAccount.TryUpdate(player))
			{
				return;
			}

			if (acc != GameAccount.GameAccountId)
			{
				UserChanged?.Invoke();
			}
			else if (tok != GameAccount.ApiToken)
			{
				ApiTokenRefreshed?.Invoke();
			}

			Updated?.Invoke();
		}

		public void SetLanguage(string language)
		{
			if (string.IsNullOrEmpty(language) || language == PreferredLanguage)
			{
				return;
			}

			PreferredLanguage = language;

			// A null constraint accepts any language; an unsupported one falls back to Default
			// while PreferredLanguage still keeps the request.
			if (LanguageConstraint == null || LanguageConstraint.SupportedLanguages.Contains(language))
			{
				AppPreferredLanguage = language;
			}
			else
			{
				AppPreferredLanguage = LanguageConstraint.Default;
			}

			LanguageUpdated?.Invoke();
		}
	}
}
