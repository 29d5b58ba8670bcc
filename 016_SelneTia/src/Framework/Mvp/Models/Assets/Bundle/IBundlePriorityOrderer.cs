/*
 * Comparable asset-bundle priority: Order and StoredOrder are read-only, OffsetOrder is adjustable
 * and PriorityOrder write-only, with reset, pause and a bundle category.
 */
using System;
using SelneTia.JalraTo.DataStrutures;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public interface IBundlePriorityOrderer : IComparable
    {
        int Order { get; }
        int StoredOrder { get; }
        int OffsetOrder { get; set; }
        PriorityOrderEnum PriorityOrder { set; }
        AssetBundleCategory BundleCategory { get; }
        void ResetPriorityOrder();
        void Pause(bool value);
    }
}
