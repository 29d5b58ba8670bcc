/*
 * Names a promise group over IAssetBundle results; it adds no members.
 */
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetBundleGroup : PromiseGroup<IAssetBundle>
    {
    }
}
