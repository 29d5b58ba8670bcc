using System.Collections.Generic;

namespace SelneTia.JalraTo.Data.Assets
{
    /// <summary>
    /// The asset paths a configuration needs loaded.
    /// </summary>
    public interface IAssetUrlCollection
    {
        IEnumerable<string> AssetPaths { get; }
    }

    /// <summary>
    /// Asset paths split into the sprites and everything else, as the two load as different types.
    /// </summary>
    public interface IMixedAssetUrlCollection : IAssetUrlCollection
    {
        IEnumerable<string> SpriteAssetPaths { get; }
        IEnumerable<string> OtherAssetPaths { get; }
    }

    /// <summary>
    /// A configuration entry found by its key in an AssetConfigurationDatabase.
    /// </summary>
    public interface IAssetConfiguration<TKey>
    {
        TKey KeyId { get; }
    }
}
