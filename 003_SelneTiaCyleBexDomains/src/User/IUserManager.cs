/*
 * User contracts. A read-only manager exposes the game account, profile, social accounts and
 * language settings with update events. A mutable manager sets the player, language and profile.
 * Social accounts are looked up and managed by SocialAccount type, and a language constraint holds
 * a default and a set of supported languages.
 */
using System;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.User {
	/// <summary>
	/// Facebook is the only member, so it is also the default value of an unset SocialAccount.
	/// </summary>
	public enum SocialAccount {
		Facebook,
	}

	public interface IUserManager {

		IPlayer GameAccount { get; }

		IPlayerProfile PlayerProfile { get; }

		ISocialAccountsManager SocialAccounts { get; }


		string AppPreferredLanguage { get; }

		string PreferredLanguage { get; }
		/// <summary>
		/// LanguageConstraint has a setter even though it sits on the read-only IUserManager.
		/// </summary>
		ILanguageConstraint LanguageConstraint { get; set; }

		event Action Updated;

		event Action ApiTokenRefreshed;

		event Action UserChanged;

		event Action LanguageUpdated;
	}

	public interface IMutableUserManager : IUserManager {
		void Update(IPlayer player);

		void SetLanguage(string language);

		void SetPlayerProfile(IPlayerProfile profile);
	}

	public interface ISocialAccountsReader {
		bool HasAccount(SocialAccount type);
		ISocialAccount GetAccount(SocialAccount type);
	}

	public interface ISocialAccountsManager : ISocialAccountsReader {
		void Add(ISocialAccount account);
		void Remove(SocialAccount type);
		void RemoveAll();
	}

	public interface ISocialAccount {
		SocialAccount Type { get; }
		string Id { get; }
		string UserName { get; }
	}

	/// <summary>
	/// T is covariant (out), so an ISocialAccount of a derived type can be used where one of its
	/// base type is expected.
	/// </summary>
	public interface ISocialAccount<out T> : ISocialAccount {
		T RawAccountDetails { get; }
	}

	public interface ILanguageConstraint {
		string Default { get; } 
		/// <summary>
		/// HashSet is fully qualified because this file imports only System, not
		/// System.Collections.Generic.
		/// </summary>
		System.Collections.Generic.HashSet<string> SupportedLanguages { get; }
	}
}
