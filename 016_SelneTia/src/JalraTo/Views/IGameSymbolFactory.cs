/*
 * Loads game symbol GameObjects from a named spritesheet under a parent container and returns
 * promises. It works for one game feature or a collection of them. GameSymbolType lists the symbol
 * kinds, with UNKNOWN as the zero default.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.U2D;

namespace SelneTia.JalraTo.Views
{
    public enum GameSymbolType
    {
        UNKNOWN,
        SCATTER,
        WILD,
        SCATTERWILD
    }

    public interface IGameSymbolFactory
    {
        IPromise<GameObject> LoadGameSymbol(string spritesheetName, IGameFeature gameFeature, Transform parentContainer);
        IPromise<IList<GameObject>> LoadGameSymbols(string spritesheetName, ICollection<IGameFeature> features, Transform parentContainer);
    }
 }
