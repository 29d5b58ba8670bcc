/*
 * Builds ItemView objects under a parent Transform, either for a batch of items or for one item,
 * and returns promises. The batch overload takes optional override states and newly-collected
 * flags, both defaulting to null. UseCache and Async are settable switches.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public interface IItemFactory
    {
        IPromise<IEnumerable<ItemView>> Create(IEnumerable<IItem> items, Transform parent, bool isSetView,
            IEnumerable<ItemState> overrideStates = null, IEnumerable<bool> areNewlyCollected = null);

        IPromise<ItemView> Create(IItem item, Transform parent, bool isSetView, ItemState? overrideState, bool isNewlyCollected = false);

        bool UseCache { get; set; }
        bool Async { get; set; }
    }
}
