/*
 * Holds the string keys that the audio model treats as clip paths. CashmanAudioModel.PlayClip and
 * StopClip receive one of these keys and load the clip through it. Together with a group id, the
 * same key identifies both the cached AudioSource and the DOTween id. Most keys start with
 * "audio/", and the rest with "collectables_boxes/", "collectables_shared/" or
 * "collectables_embedded/". AllLobbyMusic groups the two lobby tracks so the model's lobby-music
 * methods can fade, pause and resume them together.
 */
namespace SelneTia.JalraTo.Audio
{
    /// <summary>
    /// Has only constants and one static array, so callers use it through the type name and need no
    /// instance. Because the strings are const, each value is copied into the calling code at
    /// compile time, so changing one means rebuilding every assembly that uses it.
    /// </summary>
    public class Sounds
    {
        /// <summary>
        /// Each value is passed whole as the audioClipPath, so the complete string, prefix
        /// included, is the key. The file part of a path need not match the constant's name, so
        /// search by value when tracing which asset a call plays.
        /// </summary>
        public const string ButtonClick = "audio/Button Click";
        public const string AccessDenied = "audio/Access Denied";
        public const string SettingsPopupOpen = "audio/Settings Click";
        public const string CoinShopPopupOpen = "audio/Shop Open Click";
        public const string CoinsAscending = "audio/Coins Ascending Sequence Faster";
        public const string MusicStinger = "audio/Cash Man Main Theme Stinger";
        /// <summary>
        /// Both lobby tracks are also listed in AllLobbyMusic. A new lobby track must be added
        /// there as well, or the lobby-music volume, pause and resume calls will not reach it.
        /// </summary>
        public const string LobbyBackground = "audio/Lobby_Background_Music";
        public const string HighRollerLobbyBackground = "audio/HLR Background Music";
        public const string PreloaderBackground = "audio/Preloader Music";
        public const string SparklingCoinsSound = "audio/Coins Sparkling";
        public const string GameInfoPopupOpen = "audio/Game Info Message Pop Up";
        public const string GameInfoPopupClose = "audio/Game Info Message Close";
        public const string BonusBarFillIn = "audio/Cashman Rewards Multiplier";
        public const string GameLaunch = "audio/Game Launch";
        public const string GameLaunchWithJP = "audio/Game Launch With Jackpot";
        public const string SlotLaunch = "audio/Slot Reveal";
        public const string DailyWheelAppears = "audio/Daily Wheel Appears";
        public const string DailyWheelPointsMultiplier = "audio/Daily Wheel Points Multiplier";
        public const string DailyWheelWin = "audio/Coins Win";
        public const string DailyWheelOut = "audio/Daily Wheel Out";
        public const string DailyWheelCoinsFill = "audio/Daily Wheel Coins Fill";
        public const string JackpotWinOther = "audio/Jackpot Win Notification";
        public const string PrizeSelected = "audio/Daily Wheel Prize Selected";
        public const string GameInfoPopupSwipe = "audio/Swipe Between Game Info Pop Ups";
        public const string CarouselSwipe = "audio/Carousel Tile Swipe";
        public const string CoinExplosion = "audio/Coin Explosion";
        public const string RewardCoins = "audio/Level Up_Coins Win";
        public const string RewardUnlockedGame = "audio/Unlock Game";
        public const string RewardUnlockedGameHLR = "audio/Unlock Game HLR";
        public const string RewardUnlockedBetLevel = "audio/Coins Ascending Sequence Slower";
        public const string RewardUnlockHLR = "audio/Unlock HLR";
        public const string RewardsPopupBarFill = "audio/Cashman Rewards Multiplier All";
        public const string OpenCurtains = "audio/Curtains Opening";
        public const string DailyWheelSpin = "audio/Daily Wheel Spin";
        public const string BalanceBarUpdating = "audio/Counting Money";
        public const string TransitionToCashmanRewards = "audio/CR Transition In 2";
        public const string TransitionFromCashmanRewards = "audio/CR Transition Out 2";
        public const string TransitionToHighRollerLobby = "audio/Transition To HLR";
        public const string TransitionFromHighRollerLobby = "audio/Transition From HLR";
        public const string CashmanRewards = "audio/Cashman Rewards Click";
        public const string CashmanRewardsCollection = "audio/Cashman Rewards Collection";
        public const string CashmanRewardsCollectionJackpot1 = "audio/Cashman Rewards Collection Jackpot Layer 1";
        public const string CashmanRewardsCollectionJackpot2 = "audio/Cashman Rewards Collection Jackpot Layer 2";
        public const string LightningLink = "audio/Lighting Link";
        public const string CashmanRewardsMultiplierCoinBouns = "audio/Cashman Rewards Multiplier Coin Bonus";
        public const string CashmanRewardsMultiplierJackpotBouns = "audio/Cashman Rewards Multiplier Jackpot Bonus";
        public const string TouchToSpin = "audio/Touch To Spin";
        public const string TopBarXPMultiplierIncrease = "audio/Top Bar Multiplier Increase";
        public const string TopBarXPMultiplierLevelUp = "audio/Top Bar Multiplier Level Up";
        public const string RewardsTombolaReady = "audio/Rewards_TurboBallJiggle";
        public const string RewardsBonusBoxReady = "audio/Rewards_InstantCoinWin_BallJiggle";
        public const string RewardsDancemove = "audio/Rewards_Jackpot_DanceMove";
        public const string RewardsMultiplierSlam = "audio/Rewards_Multiplier";
        public const string RewardsJackpotStart = "audio/Rewards_CashmanTheme";
        public const string RewardsChime = "audio/Rewards_JackpotChime";
        public const string RewardsJackpotBonusBoxStart = "audio/Rewards_Jackpot_Magic";
        public const string RewardsJackpotBallEmit = "audio/Rewards_Emit";
        public const string RewardsJackpotExit = "audio/Rewards_Exit";
        // MysteryGift
        public const string MysteryGiftEnter = "audio/MysteryGift_Enter";
        public const string MysteryGiftCashTheme = "audio/Mystery Gift_CashmanTheme";
        public const string MysteryGiftEmit = "audio/Mystery Gift_Emit";
        public const string MysteryGiftJiggle = "audio/Mystery Gift_Jiggle";
        public const string MysteryGiftMagicSparkle = "audio/Mystery Gift_MagicSparkle";
        public const string MysteryGiftExit = "audio/Mystery_Gift_Exit";
        public const string MysteryGiftCount = "audio/MysteryGift_Count";
        public const string PeopleClapping_Cheering = "audio/PeopleClapping_Cheering";
        public const string MysteryGiftExplode = "audio/MysteryGift_Explode";
        public const string MysteryGiftAtmosphere = "audio/MysteryGift_Atmosphere";
        public const string MysteryGiftCoinJiggle = "audio/CoinsDroppingSmall";
        // Level Up
        public const string LevelUpCollectCoins = "audio/LevelUp_CollectCoins";
        public const string LevelUpPopUp = "audio/LevelUp_PopUp";
        public const string LevelUpTopBar = "audio/LevelUp_TopBar";

        // Box audio reference
        public const string BoxAppear = "collectables_boxes/Box_Appear";
        /// <summary>
        /// These keys carry their own folder prefix instead of "audio/". The model uses the whole
        /// string as the path, so the prefix is part of the key.
        /// </summary>
        public const string BoxShake = "collectables_boxes/Box_Shake";
        public const string BoxOpen = "collectables_boxes/Box_Open";
        public const string BoxClose = "collectables_boxes/Box_Close";
        public const string ExistingItemLand = "collectables_boxes/ExistingItemLand";
        public const string ItemEmit = "collectables_boxes/ItemEmit";

        // Shared audio
        public const string HatMagic = "collectables_shared/HatMagic";
        /// <summary>
        /// Shared keys are split between this block and the one after AllLobbyMusic, and both
        /// blocks use the same prefix.
        /// </summary>
        public const string FuseFlame = "collectables_shared/FuseFlame";
        public const string CashmanFly = "collectables_shared/CashmanFly";

        // Embedded audio
        public const string CashmanChroniclesTheme = "collectables_embedded/CashmanChroniclesTheme";
        /// <summary>
        /// These constant names differ from the file part of their paths; for example,
        /// BoxNotificationWidget points at SwooshMini.
        /// </summary>
        public const string BoxNotificationWidget = "collectables_embedded/SwooshMini";
        public const string NewItemLand = "collectables_embedded/NewItemLand";

        // Near Miss Audio
        public const string PigSnort01 = "audio/PigSnort01";
        /// <summary>
        /// Each snort variant is a separate key, so the model gives each its own AudioSource even
        /// under the same group id, and two variants can sound at once.
        /// </summary>
        public const string PigSnort02 = "audio/PigSnort02";
        public const string PigSnort03 = "audio/PigSnort03";

        /// <summary>
        /// The lobby tracks that the model fades, pauses and resumes as one set; for example,
        /// RaiseLobbyMusicVolume fades each listed path to volume 1.0 over one second. Static
        /// readonly fixes only the array reference, so the model acts on whatever entries the array
        /// holds when it is called.
        /// </summary>
        public static readonly string[] AllLobbyMusic =
        {
            LobbyBackground,
            HighRollerLobbyBackground
        };

        /// <summary>
        /// More collectables_shared keys. Each is an independent key, so for example StateChange
        /// and ScreenEnter never share an AudioSource.
        /// </summary>
        public const string NewItem = "collectables_shared/NewItem";
        public const string ScreenEnter = "collectables_shared/ScreenEnter";
        public const string CapsuleParticles = "collectables_shared/CapsuleParticles";
        public const string TradeStars = "collectables_shared/TradeStars";
        public const string TradeMachine = "collectables_shared/TradeMachine";
        public const string StateChange = "collectables_shared/StateChange";
    }
}
