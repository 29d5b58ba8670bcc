/*
 * Raises OnGameDestroyed each time the base model removes its callbacks, so subscribers learn the
 * game has been torn down.
 */
using SelneTia.Framework.Mvp.Models.Game.Impl;
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace JalraTo.Mvp.Models.GDK {
	public class CashmanGdkModel : GdkModel, ICashmanGdkModel
    {
        public event Action OnGameDestroyed = null;

        protected override void OnRemoveCallbacks()
        {
			OnGameDestroyed. Call();
		}
    }
}
