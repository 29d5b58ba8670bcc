/*
 * Names a promise group whose members resolve to Unity objects of type T; it adds no members of
 * its own to PromiseGroup<T>.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Asset load group.
    /// </summary>
    public class AssetLoadGroup<T> : PromiseGroup<T> where T : UnityEngine.Object
    {
        public AssetLoadGroup()
        {
        }
    }
}
