/*
 * Contract for New Relic monitoring: start it up with a token, time named interactions (optionally
 * tied to a promise), trace method stages and report exceptions.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.NewRelic
{
    public interface INewRelicModel : IModel
    {
        void Startup(string newRelicToken);
        void StartInteraction(NewRelicInteraction interactionName);
        void StartInteraction(NewRelicInteraction interactionName, IPromise promise);
        void CompleteInteraction();
        void TraceMethod(NewRelicMethod method);
        void ReportException(string message, string trace);
    }
}
