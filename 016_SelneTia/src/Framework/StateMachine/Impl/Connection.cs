using System;

namespace SelneTia.Framework.StateMachine.Impl
{
    /// <summary>
    /// Class that represents a connection between two states
    /// </summary>
    /// <typeparam name="TStateEnum">The type of the enum representing the states</typeparam>
    /// <typeparam name="TTriggerEnum">The type of the enum reprenseing the triggers</typeparam>
    public class Connection<TStateEnum, TTriggerEnum> : EventArgs
    {
        public EventConnectionModel Model;

        /// <summary>
        /// From and To stay null until SetConnection is called, and Name and ToString throw before
        /// that.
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

        public IState<TStateEnum> From { get; private set; }
        /// <summary>
        /// Built as From.Name + "_TO_" + To.Name, for example "Lobby_TO_Shop". Every read also logs
        /// an info entry.
        /// </summary>
        public string Name
        {
            get
            {
                var name = From.Name + "_TO_" + To.Name;
                SelneTia.CyleBex.Core.Logging.Log.Info(name, ToString());
                return name;
            }
        }
        public IState<TStateEnum> To { get; private set; }
        public string Trigger { get; private set; }

        public override string ToString()
        {
            return "From: " + From.Name + " To: " + To.Name + " Triggered by: " + Trigger;
        }
    }
}
