/*
 * State layer kinds Screen, Popup and Message, with None as the zero default.
 */
namespace SelneTia.JalraTo.StateMachine.Impl
{
    public enum StateLayer
    {
        None,
        Screen,
        Popup,
        Message
    }
}
