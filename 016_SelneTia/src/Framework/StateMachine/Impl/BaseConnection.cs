/*
 * Fixes the connection's state and trigger types to string and passes both states, the trigger and
 * the model to the base.
 */
namespace SelneTia.Framework.StateMachine.Impl
{
    public class BaseConnection : Connection<string, string>
    {
        public BaseConnection()
        {
        }

        public BaseConnection(BaseState from, BaseState to, string trigger, EventConnectionModel model) 
            : base(from, to, trigger, model)
        {
        }
    }
}
