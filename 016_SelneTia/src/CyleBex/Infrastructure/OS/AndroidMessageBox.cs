/*
 * Shows a one-button dialog through a Java message-box singleton and relays its button clicks back
 * to C# subscribers. The constructor fetches that singleton and registers a proxy once. ShowDialog
 * posts the showMessage call to the Android UI thread along with the current activity, and the
 * proxy's onClick raises ButtonClickEvent.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.OS
{
    class AndroidMessageBox : IMessageBox
    {
        public event Action ButtonClickEvent;

        private readonly AndroidJavaObject _nativeMessageBoxObject;

        internal AndroidMessageBox()
        {
            _nativeMessageBoxObject = GetNativeMessageBox();
            _nativeMessageBoxObject.Call("setButtonClickCallback", new AndroidButtonClickCallback(this));
        }

        /// <summary>
        /// The local named currentActivity holds whatever the Java class's static instance method
        /// returns, not the activity.
        /// </summary>
        private AndroidJavaObject GetNativeMessageBox()
        {
            AndroidJavaObject currentActivity;
            using (var nativeMessageBox = new AndroidJavaClass("com.selnetia.android.NativeMessageBox"))
            {
                currentActivity = nativeMessageBox.CallStatic<AndroidJavaObject>("instance");
            }
            return currentActivity;
        }

        public void ShowDialog(string title, string messsage, string buttonTitle)
        {
            RunOnUiThread(() =>
            {
                _nativeMessageBoxObject.Call("showMessage", CurrentActivity(), title, messsage, buttonTitle);
            });
        }

        /// <summary>
        /// The runnable runs later on the Android UI thread, so ShowDialog returns before the
        /// dialog appears.
        /// </summary>
        private void RunOnUiThread(Action action)
        {
            CurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(action));
        }

        private AndroidJavaObject CurrentActivity()
        {
            AndroidJavaObject currentActivity;
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return currentActivity;
        }

        internal void FireButtonClickEvent()
        {
            // With no subscribers the click is dropped.
            if(ButtonClickEvent != null)
            {
                ButtonClickEvent();
            }
        }
    }

    /// <summary>
    /// Unity routes Java interface calls to proxy methods by name, so onClick must keep the Java
    /// method's exact name and lowercase spelling.
    /// </summary>
    class AndroidButtonClickCallback : AndroidJavaProxy
    {
        private readonly AndroidMessageBox _androidMessageBox;

        internal AndroidButtonClickCallback(AndroidMessageBox androidMessageBox) : base("com.selnetia.android.NativeMessageBox$ButtonClickCallback")
        {
            _androidMessageBox = androidMessageBox;
        }

        internal void onClick()
        {
            _androidMessageBox.FireButtonClickEvent();
        }
    }
}
