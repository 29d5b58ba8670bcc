/*
 * Loads one set's character, background and item sprites from the paths in its view configuration,
 * storing each in a field when its load callback runs. AddLoadOperations adds three equally
 * weighted processes to the group and starts one load for each. The getters return null until
 * their load has assigned them, and IsValid checks that all three are present.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Sets
{
    public sealed class LoadableSetAssetCollection :
        CustomLoadableAssetCollection<Sprite>,
        ISetAssetCollection
    {
        private readonly ISetViewConfiguration _setViewConfiguration;

        private Sprite _background;
        private Sprite _character;
        /// <summary>
        /// Null until the items load assigns it; IsValid rejects any null entry.
        /// </summary>
        private IEnumerable<Sprite> _items;

        public LoadableSetAssetCollection(
            IAssetModel assetModel,
            ISetViewConfiguration setViewConfiguration,
            bool async = true,
            bool useCache = true,
            Func<string, string> tag = null)
            : base(
                assetModel,
                setViewConfiguration,
                async,
                useCache,
                tag)
        {
            _setViewConfiguration = setViewConfiguration;
        }

        public Sprite Background
        {
            get { return _background; }
        }

        public Sprite Character
        {
            get { return _character; }
        }

        public IEnumerable<Sprite> Items
        {
            get { return _items; }
        }

        protected override void AddLoadOperations(ProcessGroup loadGroup)
        {
            // Each of the three processes is added with weight 1.0, so the character, background
            // and item loads count equally in the group.
            var characterProcess = loadGroup.Add(1.0f);

            LoadAsset(
                    _setViewConfiguration.CharacterAssetPath,
                    sprite => _character = sprite)
                .Then(characterProcess.OutCome.Dispatch)
                .Fail(characterProcess.OutCome.ReportFail);

            var backgroundProcess = loadGroup.Add(1.0f);

            LoadAsset(
                    _setViewConfiguration.BackgroundAssetPath,
                    sprite => _background = sprite)
                .Then(backgroundProcess.OutCome.Dispatch)
                .Fail(backgroundProcess.OutCome.ReportFail);

            var itemsProcess = loadGroup.Add(1.0f);

            LoadAssets(_setViewConfiguration.ItemAssetPaths, sprites => _items = sprites)
                .Then(itemsProcess.OutCome.Dispatch)
                .Fail(itemsProcess.OutCome.ReportFail);
        }

        /// <summary>
        /// Returns false if called before the items load has assigned _items.
        /// </summary>
        public bool IsValid()
        {
            // An empty items sequence passes this check, because All is true on an empty sequence.
            return _character != null &&
                   _background != null &&
                   _items != null &&
                   _items.All(sprite => sprite != null);
        }
    }
}
