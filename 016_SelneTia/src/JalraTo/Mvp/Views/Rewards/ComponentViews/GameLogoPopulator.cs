/*
 * Finds the "Image_GameLogo" image under this object, hides it, and later fills it with a game's
 * logo sprite loaded asynchronously. Init must run first, because LoadGameLogo throws and ShowLogo
 * fails on a null image otherwise. Each load drops the listeners of the previous one, so only the
 * latest request can set the sprite. A null sprite leaves the old one and logs a warning, and a
 * failed load is logged as an error.
 */
using System;
using SelneTia.Framework.Mvp.Models.Gdk;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utilities.HierarchyTraversal;
using SelneTia.CyleBex.Core.Promises;


namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews
{
    public class GameLogoPopulator : BasicViewBehaviour
    {
        private Image _logo;
        private IPromise<Sprite> _gameLogoPromise;

        public void Init()
        {
            EstablishLogo();
        }

        private void EstablishLogo()
        {
            // Searches the hierarchy under this transform by name. A missing node or a missing
            // Image throws, so a bad prefab fails at Init rather than later.
            Transform logoNode = transform.Search("Image_GameLogo");
            if (logoNode == null)
            {
                throw new Exception(this + " Could not find Image_GameLogo.");
            }
            _logo = logoNode.GetComponent<Image>();
            if (_logo == null)
            {
                throw new Exception(this + " Could not find Image component.");
            }
            // Hidden until ShowLogo, so an empty or stale image is not shown during the intro.
            _logo.gameObject.SetActive(false);
        }

        public void LoadGameLogo(SelneTia.CyleBex.DataContracts.IGameConfiguration game)
        {
            if (_logo == null)
            {
                throw new Exception(this + " _logo is null, call Init first.");
            }
            // Detaches the old promise's handlers, so a slow earlier load cannot overwrite the
            // logo of a newer game.
            if (_gameLogoPromise != null)
            {
                _gameLogoPromise.RemoveAllListeners();
                _gameLogoPromise = null;
            }
            string gameLogoPath = game.GetLogoPath();

            _gameLogoPromise = LoadAsset<Sprite>(gameLogoPath);
            // The success handler keeps any previous sprite when the loaded one is null. Failures
            // only log the exception message.
            _gameLogoPromise.Then(Lambda((Sprite sprite) =>
            {
                if (sprite != null)
                {
                    _logo.sprite = sprite;
                }
                else
                {
                    Log.Warn(this, "Game logo Texture was null. (" + gameLogoPath + ")");
                }
            })).Fail(Lambda((Exception error) => Log.Error(this, error.Message)));
        }

        public void ShowLogo()
        {
            _logo.gameObject.SetActive(true);
        }
    }
}
