/*
 * Lets a type expose one parameterless Android key event.
 */
using System;

namespace SelneTia.Framework.Mvp.Models
{
    public interface IAndroidBackKeyEvent
    {
        event Action AndroidBackKeyPressed;
    }
}
