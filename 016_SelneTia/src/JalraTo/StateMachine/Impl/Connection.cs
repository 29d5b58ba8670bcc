/*
 * Describes a transition between two states: source, target, trigger string and event model. All
 * four are set together by SetConnection, either from the constructor or later on an instance made
 * with the empty constructor. Deriving from EventArgs lets a connection be passed as event data.
 */
#region

using System;
using SelneTia.CyleBex.Core.Logging;

#endregion

namespace SelneTia.JalraTo.StateMachine.Impl
{
    public class Connection<TStateEnum, TTriggerEnum> : EventArgs
    {
        public EventConnectionModel Model;

        /// <summary>
        /// From and To stay null until SetConnection is called, so Name and ToString need it to
        /// have run first.
        /// </summary>
        public Connection()
        {
        }

        public Connection(IState<TStateEnum> from, IState<TStateEnum> to, string trigger, EventConnectionModel model)
        {
            SetConnection(from, to, trigger, model);
        }

        public void SetConnection(IState<TStateEnum> from, IState<TStateEnum> to, string trigger, EventConnectionModel model)
        {
            From = from;
            To = to;
            Trigger = trigger;
            Model = model;
        }

        public IState<TStateEnum> From
        {
            get;
            private set;
        }

        /// <summary>
        /// Name of the connection.
        /// </summary>
        public string Name
        {
            get
            {
                // Example: states Lobby and Shop give "Lobby_TO_Shop". Each read also logs the
                // ToString description.
                var name = From.Name + "_TO_" + To.Name;
                Log.Info(name, ToString());
                return name;
            }
        }

        public IState<TStateEnum> To
        {
            get;
            private set;
        }

        public string Trigger
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return "From: " + From.Name + " To: " + To.Name + " Triggered by: " + Trigger;
        }
    }
}
