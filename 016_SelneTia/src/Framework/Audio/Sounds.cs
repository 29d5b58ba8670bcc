/*
 * Holds audio clip names as string constants, grouped by screen or feature, such as the daily
 * wheel, game info popups, Cashman Rewards and high roller lobby transitions. Many field names
 * differ from their strings, so trace an asset by the string value rather than by the field. Since
 * these are const, C# copies each value into the code that uses it, so callers in other assemblies
 * must be rebuilt when a string changes.
 */
namespace SelneTia.Framework.Audio
{
	/// <summary>
	/// Only constants live here; the class is not static, but an instance carries no state.
	/// </summary>
	public class Sounds
	{
		public const string ButtonClick = "Button Click";
		public const string AccessDenied = "Access Denied";

		public const string SettingsPopupOpen = "Settings Click";
		public const string CoinShopPopupOpen = "Shop Open Click";

		/// <summary>
		/// CoinsAscending and RewardUnlockedBetLevel name two speeds of the same ascending coin
		/// sequence, Faster and Slower.
		/// </summary>
		public const string CoinsAscending = "Coins Ascending Sequence Faster";

		public const string MusicStinger = "Cash Man Main Theme Stinger";
		public const string LobbyBackground = "Lobby_Background_Music";
		public const string HighRollerLobbyBackground = "HLR Background Music";
		public const string PreloaderBackground = "Preloader Music";

		public const string SparklingCoinsSound = "Coins Sparkling";

		public const string GameInfoPopupOpen = "Game Info Message Pop Up";
		public const string GameInfoPopupClose = "Game Info Message Close";

		public const string BonusBarFillIn = "Cashman Rewards Multiplier";

		public const string GameLaunch = "Game Launch";
		public const string GameLaunchWithJP = "Game Launch With Jackpot";
		public const string SlotLaunch = "Slot Reveal";

		public const string DailyWheelAppears = "Daily Wheel Appears";
		public const string DailyWheelPointsMultiplier = "Daily Wheel Points Multiplier";
		/// <summary>
		/// Unlike the other daily wheel entries, this value carries no wheel prefix.
		/// </summary>
		public const string DailyWheelWin = "Coins Win";
		/// <summary>
		/// Jackpot wins here and in the Cashman Rewards collection come as two separately named
		/// layers, Layer 1 and Layer 2.
		/// </summary>
		public const string DailyWheelJackpot1 = "Daily Wheel Jackpot Win Layer 1";
		public const string DailyWheelJackpot2 = "Daily Wheel Jackpot Win Layer 2";
		public const string DailyWheelOut = "Daily Wheel Out";
		public const string JackpotWinOther = "Jackpot Win Notification";
		public const string PrizeSelected = "Daily Wheel Prize Selected";

		public const string GameInfoPopupSwipe = "Swipe Between Game Info Pop Ups";
		public const string CarouselSwipe = "Carousel Tile Swipe";

		public const string CoinExplosion = "Coin Explosion";
		public const string RewardCoins = "Level Up_Coins Win";
		public const string RewardUnlockedGame = "Unlock Game";
		public const string RewardUnlockedBetLevel = "Coins Ascending Sequence Slower";

		public const string OpenCurtains = "Curtains Opening";

		public const string DailyWheelSpin = "Daily Wheel Spin";

		public const string BalanceBarUpdating = "Counting Money";
		public const string TransitionToCashmanRewards = "CR Transition In 2";
		public const string TransitionFromCashmanRewards = "CR Transition Out 2";

		public const string TransitionToHighRollerLobby = "Transition To HLR";
		public const string TransitionFromHighRollerLobby = "Transition From HLR";

		public const string CashmanRewards = "Cashman Rewards Click";
		public const string CashmanRewardsCollection = "Cashman Rewards Collection";
		public const string CashmanRewardsCollectionJackpot1 = "Cashman Rewards Collection Jackpot Layer 1";
		public const string CashmanRewardsCollectionJackpot2 = "Cashman Rewards Collection Jackpot Layer 2";

		/// <summary>
		/// The string differs from the field name; any match goes by the string.
		/// </summary>
		public const string LightningLinkLoop = "Lighting Link";
	}
}
