/*
 * Serializable subclass that pairs a game category with a Sprite.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    [Serializable]
    public class GameCategoryObjectSprite : AbstractGameCategoryObject<Sprite>
    {
    }
}
