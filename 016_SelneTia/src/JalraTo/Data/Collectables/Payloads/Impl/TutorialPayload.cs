/*
 * Immutable payload for a tutorial: its type, an entrance flag and the translation key of its
 * text, all set once in the constructor.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;

namespace SelneTia.JalraTo.Data.Collectables.Payloads.Impl
{
    public class TutorialPayload : ITutorialPayload
    {
        private readonly TutorialType _tutorialType;
        private readonly bool _isEntranceLeft;
        /// <summary>
        /// Stores a translation key rather than text, so the text is resolved through localization.
        /// </summary>
        private readonly TranslationKeys _textKey;

        public TutorialPayload(TutorialType tutorialType, bool isEntranceLeft, TranslationKeys textKey)
        {
            _tutorialType = tutorialType;
            _isEntranceLeft = isEntranceLeft;
            _textKey = textKey;
        }

        public TutorialType TutorialType
        {
            get { return _tutorialType; }
        }

        public bool IsEntranceLeft
        {
            get { return _isEntranceLeft; }
        }

        public TranslationKeys TextKey
        {
            get { return _textKey; }
        }
    }
}
