/*
 * Holds the sprites for one set view (background, character and items), with IsValid to check the
 * collection before it is used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Sets
{
    public interface ISetAssetCollection
    {
        Sprite Background { get; }
        Sprite Character { get; }
        IEnumerable<Sprite> Items { get; }

        bool IsValid();
    }
}
