/*
 * A connection between string-named states with string triggers. Both constructors only forward to
 * the generic base.
 */
namespace SelneTia.JalraTo.StateMachine.Impl
{
    public class BaseConnection : Connection<string, string>
    {
        public BaseConnection() { }
        public BaseConnection(BaseState from, BaseState to, string trigger, EventConnectionModel model) 
            : base(from, to, trigger, model) { }
    }
}
