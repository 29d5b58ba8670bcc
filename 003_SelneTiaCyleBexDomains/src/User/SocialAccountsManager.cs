/*
 * Keeps at most one social account per SocialAccount type; Add replaces any entry of the same
 * type, and GetAccount returns null for a type with none.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.User
{
	internal class SocialAccountsManager : ISocialAccountsManager
	{
		private readonly IDictionary<SocialAccount, ISocialAccount> _accounts =
			new Dictionary<SocialAccount, ISocialAccount>();

		public ISocialAccount GetAccount(SocialAccount type)
		{
			if (!_accounts.ContainsKey(type))
			{
				return null;
			}

			return _accounts[type];
		}

		public void RemoveAll()
		{
			_accounts.Clear();
		}

		public bool HasAccount(SocialAccount type)
		{
			return _accounts.ContainsKey(type);
		}

		public void Add(ISocialAccount account)
		{
			// Reads account.Type, so a null account throws.
			_accounts[account.Type] = account;
		}

		public void Remove(SocialAccount type)
		{
			_accounts.Remove(type);
		}
	}
}
