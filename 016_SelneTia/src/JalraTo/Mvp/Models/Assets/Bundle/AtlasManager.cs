/*
 * Maps atlas tags to AtlasInfo entries and holds callbacks for tags that have no entry yet.
 * RequestAtlas either loads a known atlas synchronously and hands it to the callback, or queues
 * the callback under the lower-cased tag. LinkAtlasToPendingCallback later drains that queue with
 * an entry's atlas. GetATlasInfo creates entries on demand, and UnlinkAtlases unloads and drops
 * the entries of one bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine.U2D;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Atlas manager.
    /// Mapped sprite atlases.
    /// </summary>
    public class AtlasManager
    {
        private Dictionary<string, AtlasInfo> _atalsMap = new Dictionary<string, AtlasInfo>();

        /// <summary>
        /// Keyed by lower-cased tag; each list keeps its callbacks in the order they were
        /// requested.
        /// </summary>
        private Dictionary<string, List<Action<SpriteAtlas>>> _unlinkedSpritesToAtlas = new Dictionary<string, List<Action<SpriteAtlas>>>();

        public AtlasManager()
        {
        }

        /// <summary>
        /// Requests the atlas (stored internally)
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="action">Action.</param>
        public void RequestAtlas(string tag, Action<SpriteAtlas> action)
        {
            if (action == null || string.IsNullOrEmpty(tag))
            {
                return;
            }
            // Both the map lookup and the pending queue use the lower-cased tag, so requests for
            // "Icons" and "icons" share one queue.
            string atlasTag = tag.ToLower();

            if (_atalsMap.ContainsKey(atlasTag))
            {
                AtlasInfo atalsInfo = _atalsMap[atlasTag];
                if (atalsInfo != null)
                {
                    // Loads synchronously; the callback is skipped when the resolved atlas is
                    // null.
                    atalsInfo.LoadAtlas(false).Then
                    (atlas =>
                    {
                        if ((action != null))
                        {
                            if (atlas != null)
                            {
                                action(atlas);
                            }
                        }
                    });
                }
            }
            else
            {
                List<Action<SpriteAtlas>> waitingList;
                if (!_unlinkedSpritesToAtlas.TryGetValue(atlasTag, out waitingList))
                {
                    waitingList = new List<Action<SpriteAtlas>>();
                    _unlinkedSpritesToAtlas[atlasTag] = waitingList;
                }
                waitingList.Add(action);
            }
        }

        public void AtlasHasBeenRegistered(SpriteAtlas atlas)
        {

        }

        public void LinkAtlasToPendingCallback(AtlasInfo info)
        {
            List<Action<SpriteAtlas>> waitingList;
            // Looks up by info.Name exactly as stored. It finds the queued callbacks only when
            // that name equals the lower-cased tag they were queued under.
            _unlinkedSpritesToAtlas.TryGetValue(info.Name, out waitingList);
            if (waitingList != null)
            {
                foreach (Action<SpriteAtlas> a in waitingList)
                {
                    if (a != null)
                    {
                        a(info.Atlas);
                    }
                }

                waitingList.Clear();
            }
            _unlinkedSpritesToAtlas.Remove(info.Name);
        }

        public AtlasInfo GetATlasInfo(string tag)
        {
            AtlasInfo info = null;
            // The tag is used as given, without lower-casing.
            if (!_atalsMap.TryGetValue(tag, out info))
            {
                info = new AtlasInfo(tag);
                _atalsMap[tag] = info;
            }
            return info;
        }
        /// <summary>
        /// Clears the atlases. 
        /// should be called before changing the asset bundles variants otherwise the bad variant may be cached.
        /// </summary>
        public void ClearAtlases()
        {
            _atalsMap.Clear();
            _unlinkedSpritesToAtlas.Clear();
        }

        public void UnlinkAtlases(IAssetBundle assetBundle)
        {
            UnlinkAtlases(assetBundle.NameNoVariant);
        }

        public void UnlinkAtlases(string bundleNameNoVariant)
        {
            bundleNameNoVariant = AssetBundleResourceManager.GetBundleWithNoVariant(bundleNameNoVariant);
            // Every map entry must have AssetBundle set, since each one is read here. The keys are
            // copied to an array first, because removing from a dictionary while enumerating it
            // throws.
            var Keys = _atalsMap.Where(x => x.Value.AssetBundle.NameNoVariant == bundleNameNoVariant).Select(x => x.Key).Distinct().ToArray();

            if (Keys.Length > 0)
            {
                foreach (string key in Keys)
                {
                    AtlasInfo info = _atalsMap[key];
                    info.UnloadAtlas();
                    _atalsMap.Remove(key);
                }
            }
        }
    }
}
