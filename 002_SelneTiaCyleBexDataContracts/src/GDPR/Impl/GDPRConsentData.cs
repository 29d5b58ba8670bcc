/*
 * Reads three consent fields from a JSON object: the prompt text, whether consent is required, and
 * the consent form URL. The inherited ErrorableData.Read runs on the same object before these
 * fields are read.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.GDPR.Impl
{
    internal class GDPRConsentData : ErrorableData, IGDPRConsentData
    {
        public string PromptText { get; private set; }
        public bool ShouldAsk { get; private set; }
        public string Url { get; private set; }

        /// <summary>
        /// popup_text and consent_form_url default to null when absent, and
        /// consent_required defaults to false when absent.
        /// </summary>
        public override void Read(IJSonObject input)
        {
            base.Read(input);
            // Each of the three properties is assigned on every call. Reading a second object
            // therefore clears any value that object lacks, instead of keeping the old one.
            PromptText = input.Contains("popup_text") ? input["popup_text"].StringValue : null;
            ShouldAsk = input.Contains("consent_required") ? input["consent_required"].BooleanValue : false;
            Url = input.Contains("consent_form_url") ? input["consent_form_url"].StringValue : null;
        }
    }
}
