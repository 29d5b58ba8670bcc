/*
 * Converts one kind of Faye message into a typed object, then publishes it on the data router. The
 * non-generic base lets the dispatcher hold parsers for different types in one dictionary.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Faye.Impl
{
    internal class FayeParser<TType> : FayeParser where TType : class
    {
        private readonly System.Func<IJSonObject, TType> _parse;

        public FayeParser()
        {
        }

        /// <summary>
        /// The push is read by the function given instead of the data-contract factory.
        /// </summary>
        public FayeParser(System.Func<IJSonObject, TType> parse)
        {
            _parse = parse;
        }

        public override void HandleMessageRouting(IDataRouterService router, IJSonObject json)
        {
            // The default constructor leaves _parse null, so the data-contract factory does the
            // parsing. Parsing happens on the caller's thread.
            var data = _parse != null ? _parse(json) : Factory<TType>.Parse(json);
            // Only publishing is deferred to the scheduler, so router subscribers receive the data
            // on the scheduler's thread.
            Scheduler.Instance.SubmitAction(() => router.Publish(data));
        }
    }

    internal abstract class FayeParser
    {
        public abstract void HandleMessageRouting(IDataRouterService router, IJSonObject json);
    }
}
