/*
 * Lists the layer kinds Screen, Popup and Message; None, valued zero, is the default.
 */
namespace SelneTia.Framework.StateMachine.Impl
{
    public enum StateLayer
    {
        None,
        Screen,
        Popup,
        Message
    }
}
