using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core;
using UnityEngine;

namespace SelneTia.Framework.SerializedObject
{
    public class TagSettings : ScriptableObject
    {
        public enum Tag
        {
            Carousel,
            Camera3D,
            Transition,
            Lobby3DBatchMesh,
        }

        private const string _assetName = "TagSettings";

        public List<string> TagList = new List<string>(); 

        [NonSerialized]
        private bool _isReversed;

        public static TagSettings LoadFromResources()
        {
            // Throws when the asset is missing. The list of the loaded asset is reversed only once,
            // so later loads keep the same order.
            TagSettings settings = Resources.Load<TagSettings>(_assetName);
            if (!settings._isReversed)
            {
                settings.TagList.Reverse();
                settings._isReversed = true;
            }

            return settings;
        }

        public string GetTagByName(TagSettings.Tag tag)
        {
            // Returns the matching string, or null when the tag name is absent.
            return TagList.Find(x => x == tag.ToString());
        }
    }
}
