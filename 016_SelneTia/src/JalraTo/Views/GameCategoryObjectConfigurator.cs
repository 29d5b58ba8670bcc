/*
 * Serializable subclass that pairs a game category with a GameInfoConfiguratorDatabase.
 */
using System;
using SelneTia.JalraTo.Data.GameInfo;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    [Serializable]
    public class GameCategoryObjectConfigurator : AbstractGameCategoryObject<GameInfoConfiguratorDatabase>
    {
    }
}
