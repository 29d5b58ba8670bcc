/*
 * Leaves the shop. It restores the lobby music first and then dispatches the ShopExit trigger to
 * the state machine.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Audio;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class LeaveShopDebugCommand : CashmanDebugCommand
    {
        protected CashmanAudioModel CashmanAudioModel
        {
            get { return Get<CashmanAudioModel>(); }
        }

        [CommandHandler(Group = "State Machine", Description = "Leave Shop")]
        public void LeaveShop()
        {   
            // Music is resumed and its volume raised before ShopExit goes out, in that order.
            CashmanAudioModel.ResumeLobbyMusic();
            CashmanAudioModel.RaiseLobbyMusicVolume();

            Dispatcher.Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.ShopExit);
        }
    }
}
