/*
 * Declares shared, predefined Error instances, with system errors on Error itself and three
 * subclasses for payment, game and asset failures. Unless given otherwise, each takes the title
 * ERROR_GENERIC_TITLE, is dismissable, has no group and has priority PriorityDefault (500). The
 * instances are static and shared, so a callback is attached through WithCallBack, which works on
 * a clone and leaves the shared object unchanged. Each subclass overrides Clone so that clone
 * keeps the subclass type.
 */
namespace SelneTia.Framework.Mvp.Models.Messages
{
    //system/application errors
    public partial class Error
    {
        public static readonly Error ApplicationStart = new Error("ERROR_APPLICATION_STARTUP_FAILED");
        public static readonly Error ApplicationStartConnectionError = new Error("ERROR_APPLICATION_STARTUP_CONNECTION_FAILED");
        public static readonly Error InvalidBonus = new Error("ERROR_BONUS_INVALID");
        public static readonly Error FacebookMerge = new Error("ERROR_FACEBOOK_MERGE");
        public static readonly Error FacebookLogin = new Error("ERROR_FACEBOOK_LOGIN");
        public static readonly Error FacebookPasswordChanged = new Error("ERROR_FACEBOOK_PASSWORD_CHANGED");
        public static readonly Error FacebookAppDeauthorized = new Error("ERROR_FACEBOOK_APP_DEAUTHORIZED");
        public static readonly Error PersistentStore = new Error("ERROR_PERSISTENT_STORE");
        /// <summary>
        /// The only system error with its own title and a priority of 0, equal to PriorityLow. In
        /// ErrorModel's queue, default-priority errors posted after it are placed ahead of it.
        /// </summary>
        public static readonly Error ApplicationRestart = new Error("ERROR_APPLICATION_RESTART", "ERROR_APPLICATION_TITLE", isDismissable: true, group: null, priority: 0);
        public static readonly Error GenericError = new Error("ERROR_GENERIC");
    }

    // payment/shop errors
    public class PaymentError : Error
    {
        /// <summary>
        /// Same defaults as Error, so a PaymentError differs from a plain Error only in its type
        /// and its Clone.
        /// </summary>
        public PaymentError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = Error.PriorityDefault) : base(description, title, isDismissable, group, priority) { }

        public static readonly PaymentError ShopNotInitialized = new PaymentError("ERROR_PAYMENT_SHOP_NOT_INITIALIZED");
        public static readonly PaymentError ShopNotAvaliable = new PaymentError("ERROR_PAYMENT_SHOP_NOT_AVAILABLE");
        public static readonly PaymentError LoadCatalog = new PaymentError("ERROR_PAYMENT_LOAD_CATALOG");        
        public static readonly PaymentError PaymentNotConsumed = new PaymentError("ERROR_PAYMENT_NOT_CONSUMED");                
        public static readonly PaymentError PaymentFailed = new PaymentError("ERROR_PAYMENT_FAILED");                
        public static readonly PaymentError ResumptionIncomplete = new PaymentError("ERROR_PAYMENT_RESUMPTION_INCOMPLETE");
        public static readonly PaymentError ResumptionFailed = new PaymentError("ERROR_PAYMENT_RESUMPTION_FAILED");
        /// <summary>
        /// Apart from ApplicationRestart, the only predefined error with a non-default title.
        /// </summary>
        public static readonly PaymentError PaymentUserCanceled = new PaymentError("ERROR_PAYMENT_TRANSACTION_CANCELED", "ERROR_PAYMENT_TRANSACTION_CANCELED_TITLE");

        public override Error Clone()
        {
            // Without this override, WithCallBack would return a plain Error, and ErrorMap's cast
            // to PaymentError would give null.
            return new PaymentError(Description, Title, IsDismissable, Group, Priority);
        }
    }

    //game errors
    public class GameError : Error
    {
        public GameError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = Error.PriorityDefault) : base(description, title, isDismissable, group, priority) { }

        public static readonly GameError SelectGameFailed = new GameError("ERROR_GAME_SELECT_FAILED");
        public static readonly GameError PlaceBetFailed = new GameError("ERROR_GAME_PLACE_BET_FAILED");
        public static readonly GameError SettleBetFailed = new GameError("ERROR_GAME_SETTLE_BET_FAILED");
        public static readonly GameError TriggerJackpotFailed = new GameError("ERROR_GAME_TRIGGER_JACKPOT_FAILED");
        public static readonly GameError CollectJackpotFailed = new GameError("ERROR_GAME_COLLECT_JACKPOT_FAILED");
        public static readonly GameError LoadFailed = new GameError("ERROR_GAME_LOAD_FAILED");
        public static readonly GameError InvalidBalance = new GameError("ERROR_GAME_BALANCE_INVALID");
        public static readonly GameError RestartGameFailed = new GameError("ERROR_GAME_RESTART_FAILED");
        public static readonly GameError UnhandledGameError = new GameError("ERROR_GAME_UNHANDLED");
        public static readonly GameError GameDoesntExist = new GameError("ERROR_GAME_DOESNT_EXIST");
        public static readonly GameError GameNotConfiguredCorrectly = new GameError("ERROR_GAME_NOT_CONFIGURED_CORRECTLY");
        public static readonly GameError ProviderNotConfiguredCorrectly = new GameError("ERROR_PROVIDER_NOT_CONFIGURED_CORRECTLY");

        public override Error Clone()
        {
            // Keeps the clone a GameError, so WithCallBack and ErrorMap<TException, GameError>
            // return a usable GameError.
            return new GameError(Description, Title, IsDismissable, Group, Priority);
        }
    }

    //asset errors
    public class AssetError : Error
    {
        public AssetError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = Error.PriorityDefault) : base(description, title, isDismissable, group, priority) { }

        /// <summary>
        /// ErrorModel compares errors by field values alone, so posting one of these instances
        /// again while it is still queued is dropped.
        /// </summary>
        public static readonly AssetError DeviceStorageFull = new AssetError("ERROR_ASSET_DEVICE_STORAGE_FULL");
        public static readonly AssetError CorruptedZip = new AssetError("ERROR_ASSET_CORRUPTED_ZIP");
        public static readonly AssetError GenericAssetError = new AssetError("ERROR_ASSET_GENERIC");

        public override Error Clone()
        {
            // Same pattern as the other subclasses: the clone keeps the AssetError type and every
            // field except the callback.
            return new AssetError(Description, Title, IsDismissable, Group, Priority);
        }
    }
}
