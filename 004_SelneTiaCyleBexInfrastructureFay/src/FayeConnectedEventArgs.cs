/*
 * Event data for Connected handlers: the time taken to connect and an attempt count, both set once
 * in the constructor and read-only afterwards.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Faye2
{
    public class FayeConnectedEventArgs : EventArgs
    {
        public TimeSpan TimeToConnect { get; private set; }
        public long NumberOfAttempts { get; private set; }

        public FayeConnectedEventArgs(TimeSpan timeToConnect, long numberOfAttempts)
        {
            TimeToConnect = timeToConnect;
            NumberOfAttempts = numberOfAttempts;
        }
    }
}
