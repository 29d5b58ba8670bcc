/*
 * Consent data with a URL, prompt text and a ShouldAsk flag, plus whatever IErrorableData
 * declares.
 */
namespace SelneTia.CyleBex.DataContracts.GDPR
{
    public interface IGDPRConsentData : IErrorableData
    {
        string Url { get; }
        bool ShouldAsk { get; }
        string PromptText { get; }
    }
}
