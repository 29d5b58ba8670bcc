using Selderen.CommandHandlerSystem;
using UnityEngine.Purchasing;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debug.Commands.Rewards
{
    public class ClearUnityIAPTransactionLogDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Payments", Description = "ClearUnityIAPTransactionLogDebugCommand")]
        public void ClearUnityIAPTransactionLogDebug()
        {
#if !UNITY_WEBGL
            UnityPurchasing.ClearTransactionLog();
#endif
        }
    }
}
