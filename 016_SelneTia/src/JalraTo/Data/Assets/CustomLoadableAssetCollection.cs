/*
 * Base for collections that build their own loading steps. Subclasses add operations to a
 * ProcessGroup, and the group's outcome becomes the collection's Outcome. LoadAssetCollection is
 * sealed, so this flow replaces the base class's load of a URL list for every subclass.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Assets
{
    public abstract class CustomLoadableAssetCollection<T> : LoadableAssetCollection<T> where T : UnityEngine.Object
    {
        protected CustomLoadableAssetCollection(IAssetModel assetModel, IAssetUrlCollection assetUrlCollection, bool async = true, bool useCache = true, Func<string, string> tag = null) : base(assetModel, assetUrlCollection, async, useCache, tag)
        {
        }
        protected CustomLoadableAssetCollection(IAssetModel assetModel, IEnumerable<string> assetUrls, bool async = true, bool useCache = true, Func<string, string> tag = null) : base(assetModel, assetUrls, async, useCache, tag)
        {
        }

        protected abstract void AddLoadOperations(ProcessGroup loadGroup);

        public sealed override IPromise LoadAssetCollection()
        {
            if (Outcome != null)
            {
                // We are already loading the same collection!!
                return Outcome;
            }
            
            var loadGroup = new ProcessGroup();

            AddLoadOperations (loadGroup);

            // Outcome is stored before Init starts the group, so a repeat call returns this
            // promise instead of building a second group.
            Outcome = loadGroup.OutCome;

            loadGroup.Init();

            return Outcome;
        }
    }
}
