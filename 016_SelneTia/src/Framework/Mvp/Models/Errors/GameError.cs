/*
 * Game-flow errors. Clone is overridden so that copies keep the GameError type. Each static
 * instance sets only a description key and takes the defaults: the generic title, dismissable, no
 * group and PriorityDefault.
 */
namespace SelneTia.Framework.Mvp.Models.Errors
{
    public class GameError : Error
    {
        public GameError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true,
            string group = null, int priority = PriorityDefault)
            : base(description, title, isDismissable, group, priority)
        {
        }

        /// <summary>
        /// Because Clone returns a GameError, the as TError cast in ErrorMap.ProcessException
        /// succeeds for ErrorMap&lt;_, GameError&gt; instead of yielding null.
        /// </summary>
        public override Error Clone()
        {
            return new GameError(Description, Title, IsDismissable, Group, Priority);
        }

        /// <summary>
        /// These are shared instances, so attaching a callback through WithCallBack or
        /// ErrorModel.Post works on a copy and leaves these objects as they are.
        /// </summary>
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
        public static readonly GameError MultiTierJackpotLoadFailed = new GameError("MULTITIER_JACKPOT_LOAD_FAILED");
    }
}
