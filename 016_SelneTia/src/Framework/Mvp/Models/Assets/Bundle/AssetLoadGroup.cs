/*
 * Names a promise group over Unity object results of type T.
 */
using System;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetLoadGroup<T> : PromiseGroup<T> where T : UnityEngine.Object
    {
    }
}
