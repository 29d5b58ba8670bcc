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

        public static TagSettings LoadFromResources()
        {
            // Throws when the asset is missing. Reversing the list changes the loaded asset in
            // place, so the order flips on each load.
            TagSettings settings = Resources.Load<TagSettings>(_assetName);
            settings.TagList.Reverse();

            return settings;
        }

        public string GetTagByName(TagSettings.Tag tag)
        {
            // Returns the matching string, or null when the tag name is absent.
            return TagList.Find(x => x == tag.ToString());
        }
    }
}
