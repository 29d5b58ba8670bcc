/*
 * Reads error data through the base Read, then an optional player and an optional collected coin
 * count. A null input returns before anything is read, which leaves User and CollectedCoins null.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotWinCollectedData : ErrorableData, IJackpotWinCollectedData
	{
		private const string UserKey = "user";
		private const string CollectedCoinsKey = "collected_coins";

		public IPlayer User { get; private set; }

		public long? CollectedCoins { get; private set; }


		public override void Read(IJSonObject input)
		{
			if(input == null)
			{
				return;
			}

			base.Read(input);

			if (input.Contains(UserKey))
			{
				Player user = new Player();
				user.Read(input[UserKey]);
				User = user;
			}

			if (input.Contains(CollectedCoinsKey))
			{
				CollectedCoins = input[CollectedCoinsKey].Int64Value;
			}
		}
	}
}
