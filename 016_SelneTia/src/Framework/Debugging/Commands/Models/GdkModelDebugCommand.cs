/*
 * Console commands over the GDK model. Six commands log state: three plain flags (waiting for
 * lobby, autospinning, playing) and three debugger flags. Two commands switch GDK input. Three
 * commands toggle the debuggers. Each toggle reads a flag's Value, calls the opposite enable or
 * disable method, then reads the flag again and logs it, so the entry shows the state after the
 * call and not the request.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Game;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class GdkModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Game", Description = "Is the game waiting for the lobby")]
        public void PrintGdkIsWaitingForLobby()
        {
            Log.Info(Name, "IsWaitingForLobby: {0}", Get<IGdkModel>().IsWaitingForLobby);
        }

        [CommandHandler(Group = "Game", Description = "Is the game autospinning")]
        public void PrintGdkIsAutospinning()
        {
            Log.Info(Name, "IsAutospinning: {0}", Get<IGdkModel>().IsAutospinning);
        }

        [CommandHandler(Group = "Game", Description = "Is the game playing")]
        public void PrintGdkIsPlaying()
        {
            Log.Info(Name, "IsPlaying: {0}", Get<IGdkModel>().IsPlaying);
        }

        [CommandHandler(Group = "Game", Description = "Is game debugging enabled")]
        public void PrintGdkIsDebuggingEnabled()
        {
            // The three debugger flags are read through Value, while the three state flags above
            // are logged directly.
            Log.Info(Name, "IsDebugEnabled: {0}", Get<IGdkModel>().IsDebugEnabled.Value);
        }

        [CommandHandler(Group = "Game", Description = "Is advanced game debugging enabled")]
        public void PrintGdkIsAdvancedDebuggingEnabled()
        {
            Log.Info(Name, "IsAdvancedDebugEnabled: {0}", Get<IGdkModel>().IsAdvancedDebugEnabled.Value);
        }

        [CommandHandler(Group = "Game", Description = "Is jackpot debugging enabled")]
        public void PrintGdkIsJackpotDebuggingEnabled()
        {
            Log.Info(Name, "IsJackpotDebugEnabled: {0}", Get<IGdkModel>().IsJackpotDebugEnabled.Value);
        }

        /// <summary>
        /// Calls only ReenableGDKInput; no method that starts autospinning is invoked, whatever the
        /// command name suggests.
        /// </summary>
        [CommandHandler(Group = "Game", Description = "Enable GDK Input")]
        public void EnableAutoSpinning()
        {
            Get<IGdkModel>().ReenableGDKInput();
        }

        /// <summary>
        /// Both the stopping and the input disabling happen inside this one model call.
        /// </summary>
        [CommandHandler(Group = "Game", Description = "Stop AutoSpinning And Disable GDK Input")]
        public void DisableAutoSpinning()
        {
            Get<IGdkModel>().StopAutoSpinningAndDisableGDKInput();
        }

        [CommandHandler(Group = "Game", Description = "Toggles in game debugging")]
        public void ToggleInGameDebugging()
        {
            // The current flag picks the branch: true calls Disable, false calls Enable, so
            // running the command twice ends with the flag where it began.
            if (Get<IGdkModel>().IsDebugEnabled.Value)
            {
                Get<IGdkModel>().DisableInGameDebugger();
            }
            else
            {
                Get<IGdkModel>().EnableInGameDebugger();
            }

            // The flag is read again after the call, so the log shows what the model now holds and
            // not simply the opposite of the old value.
            Log.Info(Name, "IsDebugEnabled: {0}", Get<IGdkModel>().IsDebugEnabled.Value);
        }

        [CommandHandler(Group = "Game", Description = "Toggles additional debug controls in game")]
        public void ToggleAdvancedInGameDebugging()
        {
            // The same read, branch and re-read pattern as the in-game debugger toggle above,
            // applied to the advanced flag.
            if (Get<IGdkModel>().IsAdvancedDebugEnabled.Value)
            {
                Get<IGdkModel>().DisableAdvancedInGameDebugger();
            }
            else
            {
                Get<IGdkModel>().EnableAdvancedInGameDebugger();
            }

            Log.Info(Name, "IsAdvancedDebugEnabled: {0}", Get<IGdkModel>().IsAdvancedDebugEnabled.Value);
        }

        [CommandHandler(Group = "Game", Description = "Toggles jackpot debugging in game")]
        public void ToggleJackpotInGameDebugging()
        {
            // The same pattern again, for the jackpot flag.
            if (Get<IGdkModel>().IsJackpotDebugEnabled.Value)
            {
                Get<IGdkModel>().DisableJackpotInGameDebugger();
            }
            else
            {
                Get<IGdkModel>().EnableJackpotInGameDebugger();
            }

            Log.Info(Name, "IsJackpotDebugEnabled: {0}", Get<IGdkModel>().IsJackpotDebugEnabled.Value);
        }
    }
}
