/*
 * Lets a type expose one parameterless Android key event.
 */
using System;

namespace SelneTia.Framework.Mvp.Models
{
    public interface IAndroidMenuKeyEvent
    {
        event Action AndroidBackKeyPressed;
    }
}
