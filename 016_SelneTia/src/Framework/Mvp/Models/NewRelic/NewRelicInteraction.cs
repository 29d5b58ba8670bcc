/*
 * Named startup steps timed as New Relic interactions, from application and Facebook setup through
 * asset downloads to jackpots and Faye.
 */
namespace SelneTia.Framework.Mvp.Models.NewRelic
{
    public enum NewRelicInteraction
    {
        InitializeApplication,
        InitializeFacebook,
        SignInToFacebook,
        DownloadLobbyAssets,
        DownloadProviderAssets,
        DownloadGameAssets,
        LoadLobbyAssets,
        InitializeJackpots,
        InitializeFaye
    }
}
