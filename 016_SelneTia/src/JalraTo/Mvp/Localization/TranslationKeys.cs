namespace SelneTia.JalraTo.Mvp.Localization
{
    /// <summary>
    /// Values are explicit and not in order, so new keys must take an unused number rather than the
    /// next one in sequence.
    /// </summary>
    public enum TranslationKeys
    {
        /// <summary>
        /// Placeholder %0 is filled with the reward amount.
        /// </summary>
        REWARD_COMPONENT_COIN_REWARD_DESCRIPTION = 0,        // (%0. - reward amount)
        REWARD_COMPONENT_BET_REWARD_DESCRIPTION = 1,         // (%0 - reward multiplier)
        COLLECT = 7,
        CASHMAN_REWARDS_POPUP_TITLE = 8,
        CASHMAN_REWARDS_POPUP_SUBTITLE = 9,

        CASHMAN_REWARDS_POPUP_DAILY_BONUS_TITLE = 10,
        CASHMAN_REWARDS_POPUP_DAILY_BONUS_SUBTITLE = 11,

        CASHMAN_REWARDS_POPUP_TURBO_BONUS_TITLE = 12,
        CASHMAN_REWARDS_POPUP_TURBO_BONUS_SUBTITLE = 13,

        CASHMAN_REWARDS_POPUP_INSTANT_BONUS_TITLE = 14,
        CASHMAN_REWARDS_POPUP_INSTANT_BONUS_SUBTITLE = 15,
        CASHMAN_REWARDS_POPUP_READY_IN_LABEL = 16,
        CASHMAN_REWARDS_YOU_WON_LABEL = 17,

        CASHMAN_REWARDS_MULTIPLIER_ENTRY_LABEL = 18,
        /// <summary>
        /// Placeholder %0 is filled with the level.
        /// </summary>
        LEVEL_UP_POPUP_LEVEL_REACHED = 19,                    // (%0 - level)
        /// <summary>
        /// Placeholders are %0 for the bet multiplier and %1 for the reward multiplier.
        /// </summary>
        IN_GAME_MULTIPLIER_CHANGE_NOTIFICATION_LABEL = 20,    // (%0 - bet multiplier, %1 - reward multiplier)
        
        LOADING_DEFAULT_TEXT = 28,
        LOADING_LOBBY_ASSETS_TEXT = 29,
        LOADING_COMMON_ASSETS_TEXT = 30,
        LOADING_GAME_ASSETS_TEXT = 31,
        LOADING_SPECIFIC_GAME_ASSETS_TEXT = 32,
        LOADING_DOWNLOADING_SLOT_TEXT = 33,

        GAME_INFO_PLAY_TOTAL_BET = 57,
        GAME_INFO_PLAY_LOCKED = 58,
        GAME_INFO_COPYRIGHT = 59,
        
        ERROR_PAYMENT_TRANSACTION_CANCELED_TITLE = 60,
        ERROR_PAYMENT_TRANSACTION_CANCELED = 61,
        CASHMAN_REWARDS_VAULT_POPUP_TURBO_JACKPOT = 78,
        CASHMAN_REWARDS_VAULT_POPUP_INSTANT_JACKPOT = 79,
        

        /// <summary>
        /// These keys take numbers 21 to 25 although they appear after 79; grouping here is by
        /// topic, not by value.
        /// </summary>
        NOTIFICATION_BONUS = 21,
        NOTIFICATION_MESSAGE = 22,       
        NOTIFICATION_PREPOSITION = 23,
        NOTIFICATIONS_SINGLE_JACKPOT_TIER = 24,
        /// <summary>
        /// Name is misspelt but must stay as is, since other code refers to it by this name.
        /// </summary>
        NOTIFIACTIONS_MULTI_TIER_JACKPOT_TIER = 25,

        NOTIFICATIONS_CASHBACK_BONUS_NAME = 63,
        NOTIFICATIONS_SPIN_WHEEL_BONUS_NAME = 64,
        NOTIFICATIONS_DAILY_RETURN_BONUS_NAME = 65,
        NOTIFICATIONS_TIME_BONUS_NAME = 66,
        NOTIFICATIONS_FRIENDS_BONUS_NAME = 67,
        /// <summary>
        /// Name is misspelt but must stay as is, since other code refers to it by this name.
        /// </summary>
        NOTIFICATIONS_FACAEBOOK_CONNECT_BONUS_NAME = 68,
        NOTIFICATIONS_REFERRAL_BONUS_NAME = 69,
        NOTIFICATIONS_LEVEL_UP_BONUS_NAME = 70,
        NOTIFICATIONS_INSTANT_REWARD_BONUS_NAME = 71,
        NOTIFICATIONS_TURBO_REWARD_BONUS_NAME = 72,
        NOTIFICATIONS_DAILY_REWARD_BONUS_NAME = 73,
        NOTIFICATIONS_OTHER_BONUS_NAME = 74,
        NOTIFICATIONS_VIP_WEEKLY_BONUS_NAME = 75,
        NOTIFICATIONS_VIP_DISCRETIONARY_BONUS_NAME = 76,
        NOTIFICATIONS_UNKNOWN_BONUS_NAME = 80,
        
        ERROR_PAYMENT_SHOP_NOT_INITIALIZED = 81,
        ERROR_APPLICATION_STARTUP_FAILED = 84,
        ERROR_APPLICATION_STARTUP_CONNECTION_FAILED = 100,

        /// <summary>
        /// Payment and game errors take numbers 34 to 51, below later-listed keys.
        /// </summary>
        ERROR_PAYMENT_SHOP_NOT_AVAILABLE = 34,
        ERROR_PAYMENT_LOAD_CATALOG = 35,
        ERROR_PAYMENT_NOT_CONSUMED = 36,
        ERROR_PAYMENT_FAILED = 37,
        ERROR_PAYMENT_RESUMPTION_INCOMPLETE = 38,
        ERROR_PAYMENT_RESUMPTION_FAILED = 39,
        ERROR_GAME_SELECT_FAILED = 40,
        ERROR_GAME_PLACE_BET_FAILED = 41,
        ERROR_GAME_SETTLE_BET_FAILED = 42,
        ERROR_GAME_TRIGGER_JACKPOT_FAILED = 43,
        ERROR_GAME_COLLECT_JACKPOT_FAILED = 44,
        ERROR_GAME_LOAD_FAILED = 45,
        ERROR_GAME_BALANCE_INVALID = 46,
        ERROR_GAME_RESTART_FAILED = 47,
        ERROR_GAME_UNHANDLED = 48,
        ERROR_GAME_DOESNT_EXIST = 82,
        ERROR_GAME_NOT_CONFIGURED_CORRECTLY = 83,
        ERROR_PROVIDER_NOT_CONFIGURED_CORRECTLY = 85,
        ERROR_ASSET_DEVICE_STORAGE_FULL = 49,
        ERROR_ASSET_CORRUPTED_ZIP = 50,
        ERROR_ASSET_GENERIC = 51,

        ERROR_BONUS_INVALID = 54,
        ERROR_PERSISTENT_STORE = 55,
        ERROR_GENERIC_TITLE = 62,
        ERROR_GENERIC = 56,

        ERROR_FACEBOOK_MERGE = 52,
        ERROR_FACEBOOK_LOGIN = 53,
        
        REWARD_COMPONENT_COIN_REWARD_BUTTON_TEXT = 88,
        REWARD_COMPONENT_BET_REWARD_BUTTON_TEXT = 89,
        REWARD_COMPONENT_GAME_UNLOCK_DESCRIPTION = 77,
        REWARD_COMPONENT_GAME_UNLOCK_BUTTON_CONTINUE_TEXT = 90,
        REWARD_COMPONENT_GAME_UNLOCK_BUTTON_PLAY_TEXT = 91,
        REWARD_COMPONENT_GAME_UNLOCK_BUTTON_HRR_PLAY_TEXT = 92,

        ERROR_APPLICATION_RESTART = 93, 
        ERROR_APPLICATION_TITLE = 94,

        NOTIFICATION_MESSAGE_SERVER_JP_INFO = 95,

        GAME_DOWNLOAD_WARNING_TITLE = 96,
        GAME_DOWNLOAD_WARNING_DESCRIPTION = 97,
        GAME_DOWNLOAD_WARNING_BUTTON_TEXT = 98,

        ERROR_FACEBOOK_PASSWORD_CHANGED = 86,
        ERROR_FACEBOOK_APP_DEAUTHORIZED = 87,

    }
}
