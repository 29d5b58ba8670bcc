/*
 * Names the asset groups a debugging switch can target: none, tile textures or prefabs,
 * collectables, or all.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Debugging
{
    public enum FakeDownloadOutOfSpace
    {
        None,
        GameTileTextures,
        GameTilePrefabs,
        Collectables,
        All,
    }
}
