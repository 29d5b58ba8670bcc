/*
 * Serializable integer padding for each side of a rect, with corner queries that combine the two
 * sides meeting at that corner.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class RectPadding
    {
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;

        /// <summary>
        /// Length of the diagonal spanned by the corner's two sides: Left 3 and Top 4 give 5. A
        /// value cast to Corner outside the four members throws.
        /// </summary>
        public float Magnitude(Corner corner)
        {
            switch (corner)
            {
                case Corner.TopLeft:
                    return new Vector2(Left, Top).magnitude;
                case Corner.TopRight:
                    return new Vector2(Right, Top).magnitude;
                case Corner.BottomRight:
                    return new Vector2(Right, Bottom).magnitude;
                case Corner.BottomLeft:
                    return new Vector2(Left, Bottom).magnitude;
                default:
                    throw new ArgumentException("Unhandled corner: " + corner.ToString());
            }
        }

        public bool IsZero
        {
            get
            {
                return Top == 0 && Bottom == 0 && Left == 0 && Right == 0;
            }
        }
        /// <summary>
        /// True when either side touching the corner is non-zero, whatever its sign.
        /// </summary>
        public bool CornerHasPadding(Corner corner)
        {
            switch (corner)
            {
                case Corner.TopLeft:
                    return Top != 0 || Left != 0;
                case Corner.TopRight:
                    return Top != 0 || Right != 0;
                case Corner.BottomRight:
                    return Bottom != 0 || Right != 0;
                case Corner.BottomLeft:
                    return Bottom != 0 || Left != 0;
                default:
                    throw new ArgumentException("Unhandled corner: " + corner.ToString());
            }
        }

        /// <summary>
        /// Its order differs from the corner constants in PaddedButton, so the two cannot be
        /// swapped as indices.
        /// </summary>
        public enum Corner
        {
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft
        }
    }
}
