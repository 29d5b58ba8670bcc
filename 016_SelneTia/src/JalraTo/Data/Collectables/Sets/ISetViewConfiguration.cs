/*
 * Describes where a set view's sprites live and how it is laid out: item, background and character
 * asset paths, a speech bubble anchor, and a method that applies stored layout.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Sets
{
    public interface ISetViewConfiguration : IAssetUrlCollection
    {
        IEnumerable<string> ItemAssetPaths { get; }
        /// <summary>
        /// The index selects one entry of the item paths.
        /// </summary>
        string ItemAssetPath(int index);

        string BackgroundAssetPath { get; }
        string CharacterAssetPath { get; }
        float SpeechBubbleAnchorX { get; }
        float SpeechBubbleAnchorY { get; }

        /// <summary>
        /// Writes layout into the given set and speech bubble RectTransforms.
        /// </summary>
        void ApplyRectTransformData(RectTransform rectTransform, RectTransform _speechBubbleContainer);
    }
}
