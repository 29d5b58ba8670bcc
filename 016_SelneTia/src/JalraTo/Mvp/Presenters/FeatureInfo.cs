/*
 * A value type pairing a sprite with its info text. Both fields are public and mutable, and
 * assignment copies the struct.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public struct FeatureInfo
    {
        public Sprite sprite;
        public string info;
    }
}
