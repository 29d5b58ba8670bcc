/*
 * Download priority tiers with explicit values, so serialized numbers keep their meaning if
 * members are reordered.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    [Serializable]
    public enum AssetBundleDownloadPriority
    {
        LOCAL = 0,
        SERVER = 100000,
        SECRET_TILES = 200000
    }
}
