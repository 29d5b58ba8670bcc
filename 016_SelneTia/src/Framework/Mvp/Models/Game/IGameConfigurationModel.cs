/*
 * Contract for a model that builds the Gdk configuration objects for a game, covering asset,
 * session, bet, sound and jackpot settings, plus a Rect for the canvas.
 */
using Elrorex.Gdk.Configuration;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Game
{
    public interface IGameConfigurationModel : IModel
    {
        GdkConfiguration CreateConfiguration();
        GdkAssetConfiguration CreateAssetConfiguration();
        GdkSessionConfiguration CreateSessionConfiguration();
        GdkBetConfiguration CreateBetConfiguration();
        GdkSoundConfiguration CreateSoundConfiguration();
        GdkJackpotConfiguration CreateJackpotConfiguration();
        Rect CreateCanvas();
    }
}
