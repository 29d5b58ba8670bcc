/*
 * Field attribute that only stores the asset Type it was built with, which a Unity property drawer
 * can read through AssetType.
 */
using System;
using UnityEngine;

namespace JalraTo.Data.Editor.Serializable
{
    [AttributeUsage(AttributeTargets.Field)]
    public class BundledAssetPathAttribute : PropertyAttribute
    {
        private readonly Type _assetType;

        public BundledAssetPathAttribute(Type assetType)
        {
            _assetType = assetType;
        }

        public Type AssetType
        {
            get { return _assetType; }
        }
    }
}
