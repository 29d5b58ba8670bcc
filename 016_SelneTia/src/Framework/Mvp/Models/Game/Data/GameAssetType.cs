/*
 * Kinds of downloadable zip asset: a single game or a provider.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public enum GameAssetType
    {
        Game,
        Provider
    }
}
