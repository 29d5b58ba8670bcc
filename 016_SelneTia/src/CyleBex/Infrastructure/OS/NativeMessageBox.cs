using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.OS
{
    public class NativeMessageBox : INativeMessageBox
    {
        private readonly IScheduler _scheduler;

        public NativeMessageBox(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public void ShowMessageBox(string title, string message, string buttonTitle, Action buttonClickAction)
        {
            IMessageBox messageBox = CreateMessageBox();
            messageBox.ButtonClickEvent += buttonClickAction;
            messageBox.ShowDialog(title, message, buttonTitle);
        }

        public IPromise ShowMessageBox(string title, string message, string buttonTitle)
        {
            Promise buttonClickPromise = new Promise();
            Action action = () =>
            {
                buttonClickPromise.Dispatch();
            };

            Action uiThreadAction = ConvertToUiThreadAction(action);
            ShowMessageBox(title, message, buttonTitle, uiThreadAction);
            return buttonClickPromise;
        }

        private Action ConvertToUiThreadAction(Action action)
        {
            return () =>
            {
                _scheduler.SubmitAction(action);
            };
        }

        private IMessageBox CreateMessageBox()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
                return new AndroidMessageBox();
#else
            return new Stub();
#endif
        }

        private class Stub : IMessageBox
        {
            public event Action ButtonClickEvent;

            public void ShowDialog(string title, string messsage, string buttonTitle)
            {
                Log.Info(this, "Native message box not supported on editor");
                if (ButtonClickEvent != null)
                {
                    ButtonClickEvent();
                }
            }
        }
    }
}
