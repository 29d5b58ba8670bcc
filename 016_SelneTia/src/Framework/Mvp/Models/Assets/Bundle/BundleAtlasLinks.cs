/*
 * Holds the distinct bundles that one variant-free bundle depends on for atlases. AddDependency
 * ignores duplicates and marks the cached array dirty. GetAllDependencies returns that cached
 * array, rebuilding it from the list when it is missing, dirty, or no longer the same length as
 * the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    [Serializable]
    public class BundleAtlasLinks
    {
        public string bundleNameNoVariant;

        [SerializeField]
        private List<string> _atlasDependencies = new List<string>();

        private string[] _allDependenices;

        private bool _isDirty = true;

        public BundleAtlasLinks(string bundleNameNoVariant)
        {
            this.bundleNameNoVariant = bundleNameNoVariant;
        }

        public void AddDependency(string bundleNameNoVariant)
        {
            if (!_atlasDependencies.Contains(bundleNameNoVariant))
            {
                _atlasDependencies.Add(bundleNameNoVariant);
                _isDirty = true;
            }
        }
        public string[] GetAllDependencies()
        {
            if (_allDependenices == null ||
                _isDirty ||
                _allDependenices.Length != _atlasDependencies.Count)
            {
                _allDependenices = _atlasDependencies.ToArray();
            }

            return _allDependenices;
        }
    }
}
