/*
 * Display ad settings: a key, an identifier, an enabled flag, and a cooldown held as a TimeSpan.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IDisplayAdSettings
    {
        string ApiKey { get; }
        string Identifier { get; }
        TimeSpan CoolDown { get; }
        bool Enabled { get; }
    }
}
