/*
 * ScriptableObject that holds a serialized array of configurations and looks them up by each one's
 * KeyId. GetConfig calls Init first, so the lookup dictionary is built on first use and rebuilt
 * whenever the array length no longer matches the dictionary count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Assets
{
    [Serializable]
    public abstract class
        AssetConfigurationDatabase<TAssetConfigurationType, TAssetConfigKeyType> : ScriptableObject
        where TAssetConfigurationType : IAssetConfiguration<TAssetConfigKeyType>
    {
        [SerializeField]
        private TAssetConfigurationType[] _configurations;

        private IDictionary<TAssetConfigKeyType, TAssetConfigurationType> _configDictionary;

        private bool _initialized;

        private void Init()
        {
            // The count check catches an array resized after the build, but a change that keeps
            // the length reuses the old dictionary. ToDictionary throws ArgumentException if two
            // configurations share a KeyId, so keys must be unique.
            if (_configDictionary == null || _configurations.Length != _configDictionary.Count)
            {
                _configDictionary = _configurations.ToDictionary(config => config.KeyId, config => config);
            }
        }

        public TAssetConfigurationType GetConfig(TAssetConfigKeyType key)
        {
            Init();

            TAssetConfigurationType config;
            if (!_configDictionary.TryGetValue(key, out config))
            {
                // An unknown key throws instead of returning a default value.
                throw new KeyNotFoundException(string.Format("key: {0} > cannot be found!!", key));
            }
            return config;
        }

        public IEnumerable<TAssetConfigurationType> Configurations
        {
            get { return _configurations; }
        }
    }
}
