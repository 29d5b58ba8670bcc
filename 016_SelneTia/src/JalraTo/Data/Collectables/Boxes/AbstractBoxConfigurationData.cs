/*
 * ScriptableObject base for per-box-tier configuration: a serialized list of entries, each keyed
 * by a server asset id and found by linear search. BaseBoxTierKeyedValue is the entry base that
 * carries that id and an inspector note, while subclasses supply the value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    public abstract class AbstractBoxConfigurationData<TBoxTierKeyedValueType, TValueType>
        : ScriptableObject
        where TBoxTierKeyedValueType : IBoxTierAssetIdKey, IBoxTierKeyedValue<TValueType>
    {
        [SerializeField]
        private List<TBoxTierKeyedValueType> _data;

        public TValueType this[int assetId]
        {
            get
            {
                // When ids repeat, the first match wins; a missing id yields default(TValueType),
                // which is null for reference types, with no error.
                TBoxTierKeyedValueType entry = _data.FirstOrDefault(item => item.ServerAssetId == assetId);
                return entry != null ? entry.Value : default(TValueType);
            }
        }

        public bool TryGetValue(int assetId, out TValueType value)
        {
            // Same search as the indexer, but the return value tells a missing id apart from an
            // entry whose value is the default.
            TBoxTierKeyedValueType entry = _data.FirstOrDefault(item => item.ServerAssetId == assetId);
            value = entry != null ? entry.Value : default(TValueType);
            return entry != null;
        }

        protected abstract TBoxTierKeyedValueType CreateDefaultEntry(int assetId);
    }

    [System.Serializable]
    public abstract class BaseBoxTierKeyedValue<TValue> : IBoxTierAssetIdKey, IBoxTierKeyedValue<TValue>
    {
        [SerializeField]
        private int _assetId;

        [SerializeField]
        [Tooltip("This is developer info")]
        private string _tierNameNote;

        protected BaseBoxTierKeyedValue(int assetId)
        {
            _assetId = assetId;
        }

        public int ServerAssetId
        {
            get { return _assetId; }
        }

        public abstract TValue Value { get; }
    }
}
