/*
 * Six segment colours with implicit values 0 to 5. MAX follows with value 6, the number of
 * colours, so it can bound loops or random ranges.
 */
using System;
using DG.Tweening;
using SelneTia.JalraTo.Geometry;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace SelneTia.JalraTo.Mvp.Components
{
    public enum SegmentType
    {
        Purple,
        Blue,
        Pink,
        Green,
        Yellow,
        Red,
        MAX
    }
}
