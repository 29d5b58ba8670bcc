/*
 * Payload for a tutorial step: its type, whether the entrance is on the left, and the translation
 * key for its text.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface ITutorialPayload
    {
        TutorialType TutorialType { get; }
        bool IsEntranceLeft { get; }
        TranslationKeys TextKey { get; }
    }
}
