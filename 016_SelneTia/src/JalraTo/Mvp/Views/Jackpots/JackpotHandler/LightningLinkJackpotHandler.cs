/*
 * Fills a four-tier link jackpot display: SetJackpotText takes the in-game progressive tiers at
 * positions 0 to 3 and writes each one into a text component found under a fixed name through
 * ComponentReference. Each text is looked up lazily and cached until OnResetComponentReference
 * clears the cache. The top-tier text can be absent, or supplied from outside through
 * SetLightningJackpotText. A flag stops repeated lookups once that text is known to be missing.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class LightningLinkJackpotHandler<TextComponentType> : BaseJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        private TextComponentType _lightningJackpotText;
        private TextComponentType _majorJackpotText;
        private TextComponentType _minorJackpotText;
        private TextComponentType _miniJackpotText;
        /// <summary>
        /// Starts true so the first read tries the lookup. It is cleared when the lookup finds
        /// nothing, and set back to true by SetLightningJackpotText and by a reset.
        /// </summary>
        private bool _lightningJackpotTextPresent = true;

        protected TextComponentType LightningJackpotText
        {
            get
            {
                if (ComponentReference != null)
                {
                    // Unlike the other three getters, a failed lookup is remembered, so later
                    // reads return null without searching again until a reset.
                    if (_lightningJackpotText == null && _lightningJackpotTextPresent)
                    {
                        _lightningJackpotText = ComponentReference.Get<TextComponentType>("LightningJackpotText");
                        if (_lightningJackpotText == null) {
                            _lightningJackpotTextPresent = false;
                        }
                    }
                }

                return _lightningJackpotText;
            }
        }

        /// <summary>
        /// A text set here is kept until the next reset, which drops it and lets the getter look
        /// the name up again.
        /// </summary>
        public void SetLightningJackpotText(TextComponentType value)
        {
            _lightningJackpotTextPresent = true;
            _lightningJackpotText = value;
        }

        protected TextComponentType MajorJackpotText
        {
            get
            {
                if (ComponentReference != null && _majorJackpotText == null)
                {
                    _majorJackpotText = ComponentReference.Get<TextComponentType>("MajorJackpotText");
                }

                return _majorJackpotText;
            }
        }

        protected TextComponentType MinorJackpotText
        {
            get
            {
                if (ComponentReference != null && _minorJackpotText == null)
                {
                    _minorJackpotText = ComponentReference.Get<TextComponentType>("MinorJackpotText");
                }

                return _minorJackpotText;
            }
        }

        protected TextComponentType MiniJackpotText
        {
            get
            {
                if (ComponentReference != null && _miniJackpotText == null)
                {
                    _miniJackpotText = ComponentReference.Get<TextComponentType>("MiniJackpotText");
                }

                return _miniJackpotText;
            }
        }

        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();
            _lightningJackpotText = null;
            _majorJackpotText = null;
            _minorJackpotText = null;
            _miniJackpotText = null;
            _lightningJackpotTextPresent = true;
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            var progressiveTiers = jackpotGameDecorator.GetInGameProgressiveTiers();

            var topTier = progressiveTiers.ElementAt(0);
            var masterTier = progressiveTiers.ElementAt(1);
            var leftTier = progressiveTiers.ElementAt(2);
            var rightTier = progressiveTiers.ElementAt(3);

            // The flag is read before the getter runs, so the call that first finds the text
            // missing still hands SetTierValue the null result; later calls skip this tier.
            if (_lightningJackpotTextPresent) {
                SetTierValue(LightningJackpotText, topTier);
            }
            SetTierValue(MajorJackpotText, masterTier);
            SetTierValue(MinorJackpotText, leftTier);
            SetTierValue(MiniJackpotText, rightTier);
        }
    }
}
