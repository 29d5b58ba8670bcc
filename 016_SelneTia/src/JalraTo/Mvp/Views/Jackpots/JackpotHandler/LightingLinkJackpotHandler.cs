/*
 * Fills four fixed jackpot texts from the first four in-game progressive tiers. Position 0 is the
 * shared tier, then major, minor and mini. Each text is looked up once through a CachedComponent
 * keyed by a hash of a fixed name, and it is reused until OnResetComponentReference clears all
 * four caches. The shared text can also be given directly through SetLinkedJackpotText, which
 * skips the lookup.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class LightingLinkJackpotHandler<TextComponentType> : AbstractJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        private readonly int _sharedJackpotTextID = Animator.StringToHash("SharedJackpotText");
        private readonly int _majorJackpotTextID = Animator.StringToHash("MajorJackpotText");
        private readonly int _minorJackpotTextID = Animator.StringToHash("MinorJackpotText");
        private readonly int _miniJackpotTextID = Animator.StringToHash("MiniJackpotText");

        private CachedComponent<TextComponentType> _linkedJackpotText = new CachedComponent<TextComponentType>();

        private CachedComponent<TextComponentType>
            _majorJackpotText = new CachedComponent<TextComponentType>();

        private CachedComponent<TextComponentType>
            _minorJackpotText = new CachedComponent<TextComponentType>();

        private CachedComponent<TextComponentType> _miniJackpotText = new CachedComponent<TextComponentType>();

        /// <summary>
        /// Clears the caches after the base reset, so the next SetJackpotText looks every text up
        /// again, including a shared text that was set directly.
        /// </summary>
        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();
            _linkedJackpotText.Reset();
            _majorJackpotText.Reset();
            _minorJackpotText.Reset();
            _miniJackpotText.Reset();
        }

        public void SetLinkedJackpotText(TextComponentType value)
        {
            _linkedJackpotText.SetValue(value);
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator, bool forceUpdate = false)
        {
            var decorators = jackpotGameDecorator.GetInGameProgressiveTiers();

            // Tiers are taken purely by position, so the order returned by
            // GetInGameProgressiveTiers decides which text each value lands on.
            var sharedTierDecorator = decorators.ElementAtIndex(0); //IJackpotTierDecorator. Shared
            var majorTierDecorator = decorators.ElementAtIndex(1);
            var minorTierDecorator = decorators.ElementAtIndex(2);
            var miniTierDecorator = decorators.ElementAtIndex(3);
            var gameId = jackpotGameDecorator.GameId;

            var sharedText = _linkedJackpotText.GetValue(ComponentReference, _sharedJackpotTextID);
            // The shared tier is written without forceUpdate, unlike the three tiers below, so it
            // gets SetTierValue's default.
            SetTierValue(sharedText, sharedTierDecorator, gameId);

            var majorText = _majorJackpotText.GetValue(ComponentReference, _majorJackpotTextID);
            SetTierValue(majorText, majorTierDecorator, gameId, forceUpdate);

            var minorText = _minorJackpotText.GetValue(ComponentReference, _minorJackpotTextID);
            SetTierValue(minorText, minorTierDecorator, gameId, forceUpdate);

            var miniText = _miniJackpotText.GetValue(ComponentReference, _miniJackpotTextID);
            SetTierValue(miniText, miniTierDecorator, gameId, forceUpdate);
        }
    }
}
