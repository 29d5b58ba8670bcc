/*
 * Handles the Android back button in the lobby: a press dispatches ToExit only while the lobby
 * screen flag is set, and is otherwise ignored.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp.Models.Android;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Android
{
    public class AndroidBackButtonLobbyView : AndroidBackButton
    {
        protected override void OnBackPressed()
        {
            if (ApplicationFlowModel.IsLobbyScreen.Value)
            {
                Dispatch(StateMachineEvents.Triggers.ToExit);
            }
        }
    }
}
