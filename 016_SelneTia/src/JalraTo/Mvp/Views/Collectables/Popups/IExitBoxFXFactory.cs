/*
 * Creates FXTranslation effects from item rarity ints toward target ItemViews and returns
 * promises. The batch overload takes a shared parent and an optional parents sequence that
 * defaults to null.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Popups
{
    public interface IExitBoxFxFactory
    {
        IPromise<IEnumerable<FXTranslation>> Create(IEnumerable<int> itemRarities, Transform sharedParent, IEnumerable<ItemView> targetItemsViews, IEnumerable<Transform> parents = null);

        IPromise<FXTranslation> Create(int itemRarity, Transform parent, ItemView targetItemView);
    }
}
