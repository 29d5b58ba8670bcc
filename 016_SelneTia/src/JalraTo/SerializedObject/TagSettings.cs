using System.Collections.Generic;
using UnityEngine.SceneManagement;

#region

using UnityEngine;

#endregion

namespace SelneTia.JalraTo.SerializedObject
{
    public class TagSettings : ScriptableObject
    {
        private const string _assetName = "TagSettings";

        /// <summary>
        /// Each enum name must match an entry in TagList exactly, because lookup is by string.
        /// </summary>
        public enum Tag
        {
            Carousel,
            Camera3D,
            Transition,
            Lobby3DBatchMesh
        };

        public List<string> TagList = new List<string>();

        [System.NonSerialized]
        private bool _isReversed;

        public static TagSettings LoadFromResources()
        {
            // The list held by the asset in memory is reversed only once per loaded instance,
            // so later loads in the same session keep the same order.
            TagSettings tagSettings = Resources.Load<TagSettings>(_assetName);

            // IMPORTANT!
            // Unity has 4 buildins tags: Undefined, Respawn, MainCamera, Player
            // When querring then from code API, those 4 tags are actually the first 4 entries in the TagManager asset
            // but do not appear in their inspector view. Therefore, we must reverse the list to match
            // the sequential order. More details here:
            // http://answers.unity3d.com/questions/946964/unity-5310f1-tagmanagerasset-vs-query-for-tagindex.html
            if (!tagSettings._isReversed)
            {
                tagSettings.TagList.Reverse();
                tagSettings._isReversed = true;
            }
            return tagSettings;
        }

        public string GetTagByName(Tag tag)
        {
            // Returns null when the tag name is not in the list.
            return TagList.Find(x => x == tag.ToString());
        }
    }
}
