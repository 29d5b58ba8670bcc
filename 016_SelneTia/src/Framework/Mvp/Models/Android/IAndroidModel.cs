/*
 * Exposes Android menu, home and back key presses as parameterless events.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Android
{
    public interface IAndroidModel : IModel
    {
        event Action AndroidMenuKeyPressed;
        event Action AndroidHomeKeyPressed;
        event Action AndroidBackKeyPressed;
    }
}
