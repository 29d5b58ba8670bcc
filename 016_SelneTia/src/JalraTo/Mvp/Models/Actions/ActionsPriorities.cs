/*
 * Gives each action kind a distinct priority by counting down from 100 in declaration order, since
 * static field initializers run top to bottom. PaymentResumption is 100, Error is 87 and Default
 * is 81.
 */
namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public static class ActionsPriorities
    {
        /// <summary>
        /// Inserting a field shifts every value below it down by one.
        /// </summary>
        private static int index = 100;
        public static readonly int PaymentResumption = index--;
        public static readonly int ShopCollectablesAction = index--;
        public static readonly int GameError = index--;
        
        public static readonly int SingleJackpotWin = index--;
        
        public static readonly int GameFastReload = index--;
        
        public static readonly int LevelUp = index--;
        public static readonly int Rewards = index--;
        public static readonly int StopWaitingForLobby = index--;
        public static readonly int WakeLockReinit = index--;
        public static readonly int NewMultiplierLevel = index--;
        
        public static readonly int BackButtonGoToLobby = index--;
        
        public static readonly int FacebookBonus = index--;
        
        public static readonly int DailyWheel = index--;
        public static readonly int Error = index--;
        public static readonly int ManualBonus = index--;
        public static readonly int Crm = index--;
        public static readonly int ReInit = index--;
        public static readonly int OpenShopWhenInsufficientBalance = index--;
        public static readonly int InGameCollectablesAction = index--;
        public static readonly int Default = index--;
    }
}
