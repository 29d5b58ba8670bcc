/*
 * Causes of failure when loading a game or its provider.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public enum LoadingError
    {
        SelectGameFailed,
        GameNotConfiguredCorrectly,
        ProviderNotConfiguredCorrectly
    }
}
