using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Faye.Impl
{
    /// <summary>
    /// Parses on the receiving thread, then publishes the typed object on the scheduler so
    /// subscribers run there.
    /// </summary>
    internal class FayeParser<TType> : FayeParser where TType : class
    {
        public override void HandleMessageRouting(IDataRouterService router, IJSonObject json)
        {
            var data = Factory<TType>.Parse(json);
            Scheduler.Instance.SubmitAction(() => router.Publish(data));
        }
    }

    /// <summary>
    /// Untyped base so parsers for different payload types fit one dictionary.
    /// </summary>
    internal abstract class FayeParser
    {
        public abstract void HandleMessageRouting(IDataRouterService router, IJSonObject json);
    }
}
