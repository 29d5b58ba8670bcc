/*
 * Raises events for the Android menu, home and back keys, with a method to reset their callbacks.
 */
using SelneTia.Framework.Mvp;
using System;

namespace SelneTia.JalraTo.Mvp.Models.Android
{
    public interface IAndroidModel: IModel
    {
        event Action AndroidMenuKeyPressed;
        event Action AndroidHomeKeyPressed;
        event Action AndroidBackKeyPressed;

        void ResetKeyPressedCallbacks();
    }
}
