/*
 * Handler for games without jackpot tiers: it writes no text and only puts the cabinet texture
 * onto a renderer found under the name Renderer, cached until a reset.
 */
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class NoneJackpotHandler<TextComponentType> : BaseJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        private Renderer _renderer;

        protected Renderer Renderer
        {
            get
            {
                if (ComponentReference != null && _renderer == null)
                {
                    _renderer = ComponentReference.Get<Renderer>("Renderer");
                }

                return _renderer;
            }
        }

        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();           
            _renderer = null;
        }

        protected override void OnTextureChanged()
        {
            // Renderer.material gives this renderer its own material instance, so the texture
            // change does not reach other renderers sharing the asset.
            Renderer.material.mainTexture = CabinetTexture;
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            // do nothing
        }
    }
}
