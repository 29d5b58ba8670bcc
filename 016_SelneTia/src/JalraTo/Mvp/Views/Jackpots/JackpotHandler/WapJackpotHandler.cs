/*
 * Shows three jackpot tiers: SetJackpotText takes the in-game progressive tiers at positions 0, 1
 * and 2 and, for each one, writes both a label and a value into text components found by fixed
 * names. All six texts are looked up lazily through ComponentReference and cached.
 * OnResetComponentReference clears every cache, so the next read searches the new reference.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class WapJackpotHandler<TextComponentType> : BaseJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        private TextComponentType _grandJackpotText;
        private TextComponentType _majorJackpotText;
        private TextComponentType _maxiJackpotText;

        /// <summary>
        /// Label texts are separate components from the value texts and are found under the same
        /// names with a Label suffix.
        /// </summary>
        private TextComponentType _grandJackpotTextLabel;
        private TextComponentType _majorJackpotTextLabel;
        private TextComponentType _maxiJackpotTextLabel;

        protected TextComponentType GrandJackpotText
        {
            get
            {
                // While a lookup returns null the getter searches again on every read; only a
                // found component is cached. The other five getters follow the same rule.
                if (ComponentReference != null && _grandJackpotText == null)
                {
                    _grandJackpotText = ComponentReference.Get<TextComponentType>("GrandJackpotText");
                }

                return _grandJackpotText;
            }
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

        protected TextComponentType MaxiJackpotText
        {
            get
            {
                if (ComponentReference != null && _maxiJackpotText == null)
                {
                    _maxiJackpotText = ComponentReference.Get<TextComponentType>("MaxiJackpotText");
                }

                return _maxiJackpotText;
            }
        }


        protected TextComponentType GrandJackpotTextLabel
        {
            get
            {
                if (ComponentReference != null && _grandJackpotTextLabel == null)
                {
                    _grandJackpotTextLabel = ComponentReference.Get<TextComponentType>("GrandJackpotTextLabel");
                }

                return _grandJackpotTextLabel;
            }
        }

        protected TextComponentType MajorJackpotTextLabel
        {
            get
            {
                if (ComponentReference != null && _majorJackpotTextLabel == null)
                {
                    _majorJackpotTextLabel = ComponentReference.Get<TextComponentType>("MajorJackpotTextLabel");
                }

                return _majorJackpotTextLabel;
            }
        }

        protected TextComponentType MaxiJackpotTextLabel
        {
            get
            {
                if (ComponentReference != null && _maxiJackpotTextLabel == null)
                {
                    _maxiJackpotTextLabel = ComponentReference.Get<TextComponentType>("MaxiJackpotTextLabel");
                }

                return _maxiJackpotTextLabel;
            }
        }

        /// <summary>
        /// All six caches must be cleared here; any one left set would keep pointing into the old
        /// component reference.
        /// </summary>
        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();
            _grandJackpotText = null;
            _majorJackpotText = null;
            _maxiJackpotText = null;

            _grandJackpotTextLabel = null;
            _majorJackpotTextLabel = null;
            _maxiJackpotTextLabel = null;
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            var progressiveTiers = jackpotGameDecorator.GetInGameProgressiveTiers();

            // Position fixes the tier: index 0 is shown as grand, 1 as major and 2 as maxi,
            // whatever the tiers' own names are.
            var grandTier = progressiveTiers.ElementAt(0);
            var majorTier = progressiveTiers.ElementAt(1);
            var maxiTier = progressiveTiers.ElementAt(2);

            // Each tier's label is set before its value, so the six writes go grand, major, maxi
            // in pairs, and SetTierLabel and SetTierValue get the same tier object.
            SetTierLabel(GrandJackpotTextLabel, grandTier);
            SetTierValue(GrandJackpotText, grandTier);
            SetTierLabel(MajorJackpotTextLabel, majorTier);
            SetTierValue(MajorJackpotText, majorTier);
            SetTierLabel(MaxiJackpotTextLabel, maxiTier);
            SetTierValue(MaxiJackpotText, maxiTier);
        }
    }
}
