/*
 * Replaces its own game object with an in-game top bar that matches the current game's display
 * mode. On Awake it picks the portrait or landscape prefab path and loads that asset through the
 * asset model. It then instantiates the prefab under this object's parent, renames the instance
 * and destroys itself. A failed load raises a generic error whose callback restarts the
 * application.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Game.Data;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class InGameTopBarSwitcherPresenter : PresenterBehaviour
    {
        public string PortraitModeTopBarToLoad = "ui/View_InGame_TopBar_Portrait";
        public string LandScapeModeTopBarToLoad = "ui/View_InGame_TopBar_LandScape";
        /// <summary>
        /// Both the portrait and the landscape instance get this same name, so either one can be
        /// found by it.
        /// </summary>
        public const string TopBarName = "View_InGame_TopBar(Clone)";

        protected virtual ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }

        public bool IsPortrait
        {
            // Reads the current game's data each time, so the choice follows whichever game is
            // current when Awake runs.
            get { return GameModel.CurrentGame.Game.DisplayMode == GameDisplayMode.Portrait; }
        }

        private string TopBarToLoad
        {
            get { return IsPortrait ? PortraitModeTopBarToLoad : LandScapeModeTopBarToLoad; }
        }

        private void Awake()
        {
            LoadTopBar(TopBarToLoad);
        }

        private void LoadTopBar(string prefabPath)
        {
            AssetModel.LoadAsset<Object>(prefabPath)
                .Then((Object prefab) =>
                {
                    var topBar = Instantiator.Instantiate(prefab, base.transform.parent) as GameObject;
                    topBar.name = TopBarName;
                    // Runs only after the bar has been created, so this placeholder stays in place
                    // until loading succeeds.
                    Destroy(gameObject);
                })
                .Fail((System.Exception ex) => ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication)));
        }
    }   
}
