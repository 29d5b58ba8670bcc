using System;
using DG.Tweening;
using SelneTia.JalraTo.Geometry;
using SelneTia.JalraTo.Sounds;
using SelneTia.JalraTo.Mvp.Components.MachineBonuses;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Sounds;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views.Layers;
using SelneTia.Framework.Pooling;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.View.Games;
using SelneTia.CyleBex.Core.Singletons;
using SelneTia.Framework.Utils;
using SelneTia.Framework.Mvp.Views;
using Random = UnityEngine.Random;
using SelneTia.JalraTo.Mvp.Services;

namespace SelneTia.JalraTo.Mvp.Components
{
    /// <summary>
    /// Wheel segment colours; MAX is a count sentinel, not a real segment, so loops over segments
    /// stop before it.
    /// </summary>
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
