/*
 * Global warning hook taking an object and a message; Warn starts null, so it must be assigned
 * before any call or checked first.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public static class Logger
    {
        public static Action<object, string> Warn = null;
    }
}
