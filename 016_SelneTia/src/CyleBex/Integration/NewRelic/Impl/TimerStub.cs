/*
 * An ITimer whose Stop does nothing, returned by CreateTimer when EditorMode is true.
 */
namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
    internal class TimerStub : ITimer
    {
        public void Stop()
        {
        }
    }
}
