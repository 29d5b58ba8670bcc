/*
 * Writes one jackpot value, taken from GetSingleTierJackpot, into a text component found under the
 * name Text. The lookup is cached, retried on each read while it is null, and cleared by a reset.
 */
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class SingleJackpotHandler<TextComponentType> : BaseJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        private TextComponentType _text;

        protected TextComponentType Text
        {
            get
            {
                if (ComponentReference != null && _text == null)
                {
                    _text = ComponentReference.Get<TextComponentType>("Text");
                }

                return _text;
            }
        }

        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();
            _text = null;
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            SetTierValue(Text, jackpotGameDecorator.GetSingleTierJackpot());
        }
    }
}
