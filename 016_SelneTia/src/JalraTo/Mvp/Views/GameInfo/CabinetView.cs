/*
 * Loads a 3D cabinet model for a game tile and shows a jackpot display prefab on it. InitCabinet
 * looks up the configuration type, cabinet type and cabinet info in the serialized database,
 * builds the screen texture path and asks the presenter to load both assets. On success,
 * ApplyChangesOnCabinetAndInvokeFunction instantiates or reuses the cabinet, puts the texture on
 * its screen renderer and runs the callback. SetJackpotEnabled and SetJackpotDisable pick a
 * template type, show a cached or new jackpot instance through SetJackpotType, then give the
 * object, texture, bet and text to the handler for that type. The jackpot calls read
 * _cabinetModelType and _isHiroller as InitCabinet last left them.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Jackpot3D;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.GameInfo;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using SelneTia.JalraTo.Util;
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using Jackpot3D = SelneTia.JalraTo.Data.Jackpot3D;
using JackpotHandler = SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;

namespace SelneTia.JalraTo.Mvp.Views.GameInfo
{
    /// <summary>
    /// Cabinet and jackpot instances are both created as children of this component's transform.
    /// </summary>
    public class CabinetView: MonoBehaviour
    {
        /// <summary>
        /// Set by InitCabinet; supplies the screen texture suffix, the prefab path and the
        /// transform applied to the cabinet instance.
        /// </summary>
        private Jackpot3D.CabinetInfo _currentCabinetInfo;
        /// <summary>
        /// Every cabinet and jackpot configuration lookup in this class goes through this asset.
        /// </summary>
        [SerializeField] private CabinetConfigurationDatabase _cabinetConfigurationDatabase;
        private Jackpot3D.Cabinet3DJackpotsInfo _currentCabinet3DJackpotsInfo;
        private Jackpot3D.Cabinet3DJackpotInfo _currentCabinet3DJackpotInfo;
        /// <summary>
        /// Set by InitCabinet and overwritten by SetJackpotType; it also forms the first part of
        /// every jackpot cache key.
        /// </summary>
        private Jackpot3D.Cabinet3DJackpotsInfo.JackPotConfigurationType _cabinetModelType;
        /// <summary>
        /// The jackpot instance now shown; when another one is shown, this one is deactivated, not
        /// destroyed, so the cache can reuse it.
        /// </summary>
        private GameObject _currentJackpotGameObject;
        private GameObject _currentCabinetGameObject;
        private GameCabinet _cabinetType;
        /// <summary>
        /// Keyed by GetInstanceName. A cached object that was destroyed compares equal to null
        /// under Unity's overloaded ==, and InstantiateJackpot then replaces it.
        /// </summary>
        private Dictionary<string,GameObject> _instantiatedJackpots = new Dictionary<string, GameObject>();
        private readonly int _ScreenRendererTagNameID = Animator.StringToHash(ScreenRendererTagName);
        /// <summary>
        /// Filled lazily by the JackpotHandler property, which holds one entry per JackpotType
        /// value.
        /// </summary>
        private Dictionary<Jackpot3D.Cabinet3DJackpotsInfo.JackpotType, JackpotHandler.IJackpotHandler<TMPro.TextMeshPro>> _jackpotHandlers;
        private GameCategory _category;
        private Texture _texture;
        private bool _isHiroller;
        private string _spriteSheetName;
        /// <summary>
        /// The template type chooses the jackpot prefab; the handler type can differ when
        /// GetJackpotHandlerType overrides it for a special topper.
        /// </summary>
        private Jackpot3D.Cabinet3DJackpotsInfo.JackpotType _currentTemplateType = Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.None;
        private Jackpot3D.Cabinet3DJackpotsInfo.JackpotType _currentHandlerType = Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.None;

        /// <summary>
        /// Reads through JackpotHandler, so the first access creates every handler. All defined
        /// enum values have an entry, so the lookup does not throw for any of them.
        /// </summary>
        public JackpotHandler.IJackpotHandler<TMPro.TextMeshPro> CurrentCabinetHandler => JackpotHandler[_currentHandlerType];

        private const string ScreenRendererTagName = "ScreenRenderer";
        protected ComponentsReference _cabinetComponentReference;
        /// <summary>
        /// Fetched from the cabinet instance on first use and then cached. It stays null until a
        /// cabinet exists; ResetCabinetReference clears it so that the next cabinet is queried
        /// again.
        /// </summary>
        public ComponentsReference CabinetComponentReference
        {
            get
            {
                if (_cabinetComponentReference == null && _currentCabinetGameObject != null)
                {
                    _cabinetComponentReference = _currentCabinetGameObject.GetComponent<ComponentsReference>();
                }

                return _cabinetComponentReference;
            }
        }

        private Renderer _cabinetBodyScreenRenderer;
        protected Renderer CabinetBodyScreenRenderer
        {
            get
            {
                // Found through the ComponentsReference under the hashed ScreenRendererTagName.
                // Like that reference, it is cleared when the cabinet is replaced.
                if (_cabinetBodyScreenRenderer == null && CabinetComponentReference != null)
                {
                    _cabinetBodyScreenRenderer = CabinetComponentReference.Get<Renderer>(_ScreenRendererTagNameID);
                }
                return _cabinetBodyScreenRenderer;
            }
        }
        protected Dictionary<Jackpot3D.Cabinet3DJackpotsInfo.JackpotType, JackpotHandler.IJackpotHandler<TMPro.TextMeshPro>> JackpotHandler
        {
            get
            {
                if (_jackpotHandlers == null)
                {
                    _jackpotHandlers = new Dictionary<Jackpot3D.Cabinet3DJackpotsInfo.JackpotType, JackpotHandler.IJackpotHandler<TMPro.TextMeshPro>>();
                    InitJackpotHandlers();
                }

                return _jackpotHandlers;
            }
        }

        /// <summary>
        /// Creates one handler for each JackpotType value. Several link types share
        /// LinkedJackpotHandler, LightningCash uses a WapJackpotHandler, and any unlisted value
        /// gets a NoneJackpotHandler. Every handler writes its text through UpdateTextFunction.
        /// </summary>
        private void InitJackpotHandlers()
        {
            foreach (var jackpotType in Enum.GetValues(typeof(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType)))
            {
                JackpotHandler.IJackpotHandler<TMPro.TextMeshPro> jackpotHandler;
                switch(jackpotType)
                {
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.None:
                        jackpotHandler = new NoneJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Single:
                        jackpotHandler = new SingleJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Sap:
                        jackpotHandler = new SapJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Wap:
                        jackpotHandler = new WapJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningLink:
                        jackpotHandler = new LightningLinkJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCash:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MapProgression:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.FastCash:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanCraze:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanFever:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCashDoubleUp:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.JackpotWishes:
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LibertyLink:
                        jackpotHandler = new LinkedJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    case Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningCash:
                        jackpotHandler = new WapJackpotHandler<TMPro.TextMeshPro>();
                        break;
                    default:
                        jackpotHandler = new NoneJackpotHandler<TMPro.TextMeshPro>();
                        break;
                }
                // Enum.GetValues returns the values as objects, so each one is cast back before it
                // is used as a key.
                _jackpotHandlers[(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType)jackpotType] = jackpotHandler;
                _jackpotHandlers[(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType)jackpotType].UpdateTextFunction = UpdateTextFunction;
            }
        }

        /// <summary>
        /// Assigns the text only when it differs, so a handler that rewrites the same value does
        /// not touch the component.
        /// </summary>
        private void UpdateTextFunction(TMPro.TextMeshPro component, string msgText)
        {
            if(component.text != msgText)
                component.text = msgText;
        }

        /// <summary>
        /// Also stores the sprite sheet name as a side effect. Only the folder part is lowercased:
        /// "Buffalo" with the suffix "_screen" gives "gametiles_buffalo_textures/Buffalo_screen".
        /// _currentCabinetInfo must already be set.
        /// </summary>
        private string GetTextureScreenPath(string spriteSheetName)
        {
            _spriteSheetName = spriteSheetName;
            return $"gametiles_{spriteSheetName.ToLower()}_textures/{spriteSheetName}{_currentCabinetInfo.ScreenPathTextureSuffix}";
        }

        private string GetCabinetPrefabPath()
        {
            return _currentCabinetInfo.PrefabPath;
        }

        //Init the cabinet based on GameInfoScrollerPresenter
        public void InitCabinet(GameInfoScrollerPresenter gameInfoPresenter, IGameTile gameTile, Action callback)
        {            
            // The order matters: _cabinetType must be resolved before GetCabinetInfo, and
            // _currentCabinetInfo must be set before the two path helpers read it.
            _category = gameInfoPresenter.CurrentCategory;
            _isHiroller = _category == GameCategory.HiRoller;

            _cabinetModelType = _cabinetConfigurationDatabase.GetJackpotJackPotConfigurationTypeByGameSpritesheetName(gameTile.Game.SpritesheetName, GetLinkTypeOrTopperName(gameInfoPresenter, gameTile));
            _cabinetType = gameInfoPresenter.GetCabinetTypeForGame(gameTile);
            _currentCabinetInfo = _cabinetConfigurationDatabase.GetCabinetInfo(_cabinetType);

            var textureScreenPath = GetTextureScreenPath(gameTile.Game.SpritesheetName);
            var cabinetPrefabPath = GetCabinetPrefabPath();

            // The callback is passed only to the success path; on failure the message is logged,
            // the callback is not run and the previous cabinet stays as it was.
            gameInfoPresenter.LoadCabinetAssets(textureScreenPath, cabinetPrefabPath,
                (texture, prefab) => ApplyChangesOnCabinetAndInvokeFunction(texture, prefab, callback),
                (errorMsg) => Log.Error(this, errorMsg));
        }

        private string GetLinkTypeOrTopperName(GameInfoScrollerPresenter gameInfoPresenter, IGameTile gameTile)
        {
            return gameTile.GetTopperOrLinkType(gameInfoPresenter.GetJackpotForGame(gameTile));
        }

        /// <summary>
        /// The cabinet is instantiated before the texture is applied, so CabinetBodyScreenRenderer
        /// finds its renderer on the new object.
        /// </summary>
        private void ApplyChangesOnCabinetAndInvokeFunction(Texture texture, GameObject prefab, Action callback)
        {
            InstantiateCabinetPrefab(prefab);
            ApplyTexture(texture);
            callback.Call();
        }

        private void InstantiateCabinetPrefab(UnityEngine.GameObject prefab)
        {
            // A cabinet is kept when the prefab name matches the instance name. Renaming the
            // instance to the prefab's name below is what makes this check work on the next call.
            if (_currentCabinetGameObject == null || prefab.name != _currentCabinetGameObject.name)
            {
                // Destroys the old cabinet and clears both cached component lookups so they are
                // fetched again from the new instance.
                ResetCabinetReference();

                _currentCabinetGameObject = Instantiator.Instantiate(prefab, this.transform);                
                _currentCabinetGameObject.name = prefab.name;
            }
            // Runs on reuse as well, so the current cabinet info's transform is applied every
            // time.
            _currentCabinetInfo.TransformData.SetInformation(_currentCabinetGameObject.transform);
        }

        private void DestroyGameObject(GameObject obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        private void ResetCabinetReference()
        {
            DestroyGameObject(_currentCabinetGameObject);

            _cabinetComponentReference = null;
            _cabinetBodyScreenRenderer = null;
        }

        /// <summary>
        /// The texture is stored even when there is no screen renderer, because SetJackpotState
        /// later hands _texture to the jackpot handler.
        /// </summary>
        private void ApplyTexture(Texture texture)
        {
            _texture = texture;

            if (CabinetBodyScreenRenderer != null)
            {
                // Renderer.material gives this renderer its own material instance, so the texture
                // change does not reach other objects that share the material.
                CabinetBodyScreenRenderer.material.mainTexture = _texture;
            }
        }

        /// <summary>
        /// These toppers make GetJackpotHandlerType replace the template type with a
        /// topper-specific handler type.
        /// </summary>
        private bool HasJackpotGameSpecialTopper(GameTopper gameTopper)
        {
            switch (gameTopper)
            {
                case GameTopper.FastCash:
                case GameTopper.MightyCash:
                case GameTopper.MapProgression:
                case GameTopper.CashmanFever:
                case GameTopper.MightyCashDoubleUp:
                case GameTopper.JackpotWishes:
                case GameTopper.LightningCashDoubleUp:
                case GameTopper.LibertyLink:
                    return true;
                default:
                    return false;
            }
        }

        private Jackpot3D.Cabinet3DJackpotsInfo.JackpotType GetJackpotTypeByGameTopper(GameTopper gameTopper)
        {
            switch (gameTopper)
            {
                case GameTopper.MightyCash:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCash;
                case GameTopper.MapProgression:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MapProgression;
                case GameTopper.CashmanCraze:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanCraze;
                case GameTopper.MightyCashDoubleUp:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCashDoubleUp;
                case GameTopper.JackpotWishes:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.JackpotWishes;
                case GameTopper.LightningCashDoubleUp:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningCash;
                case GameTopper.LibertyLink:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LibertyLink;
                default:
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Wap;
            }
        }

        /// <summary>
        /// Linked decorators are checked link type by link type in the order written, and the first
        /// match wins: one with both MapLink and SevenLink gives LightningLink. A linked decorator
        /// with none of these link types falls through to the template checks below. A null
        /// decorator gives None.
        /// </summary>
        public Jackpot3D.Cabinet3DJackpotsInfo.JackpotType GetJackpotTemplateType(IJackpotGameDecorator jackpotGameDecorator, GameTopper gameTopper)
        {
            if (jackpotGameDecorator != null)
            {
                if (jackpotGameDecorator.IsLinked)
                {
                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.MapLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningLink;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.FastMapLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCash;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.SevenLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.FastCash;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.CashmanCrazeLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanCraze;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.CashmanFeverLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanFever;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.MightyCashDoubleUpLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCashDoubleUp;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.JackpotWishesLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.JackpotWishes;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.LightningCashDoubleUpLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningCash;
                    }

                    if (jackpotGameDecorator.HasJackpotLinksOfType(LinkType.LibertyLink))
                    {
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LibertyLink;
                    }
                }

                // An unlinked game with this topper maps to LightningCash before its jackpot
                // templates are checked.
                if (!jackpotGameDecorator.IsLinked && gameTopper == GameTopper.LightningCashDoubleUp)
                {
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningCash;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.Progressive))
                {
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Single;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.ProgressiveBingo)) 
                {
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Sap;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.WinAPool))
                {
                    return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.Wap;
                }


            }


            return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.None;
        }

        /// <summary>
        /// Example: type Wap, no display type, prefab "Ticker" and not hi-roller give
        /// "&lt;model&gt;_Wap__Ticker_False"; a null display type becomes an empty segment.
        /// </summary>
        private string GetInstanceName(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType jackpotType, JackpotDisplayType? jackpotDisplayType, string prefabName, bool isHiroller)
        {
            var name = $"{_cabinetModelType}_{jackpotType}_{jackpotDisplayType}_{prefabName}_{isHiroller}";

            return name;
        }

        public void SetJackpotType(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType templateType, Jackpot3D.Cabinet3DJackpotsInfo.JackPotConfigurationType cabinetModelType, bool isHiroller, GameTopper gameTopper = GameTopper.None,  IJackpotGameDecorator jackpotGameDecorator = null)
        {
            // The template type is kept for the prefab lookup, while the handler type is replaced
            // on the next line when the topper calls for it.
            _currentHandlerType = _currentTemplateType = templateType;

            _currentHandlerType = GetJackpotHandlerType(gameTopper, templateType);

            _cabinetModelType = cabinetModelType;
            _currentCabinet3DJackpotsInfo = _cabinetConfigurationDatabase.GetJackpotInfo(_cabinetModelType);
            // The prefab entry depends on the configuration type, the template type, the hi-roller
            // flag and the decorator.
            _currentCabinet3DJackpotInfo = _currentCabinet3DJackpotsInfo.Get(_currentTemplateType, isHiroller, jackpotGameDecorator);

            // Null when there is no decorator or no single-tier jackpot. It is used only in the
            // cache key, so each display type gets its own instance.
            var jackpotDisplayType = jackpotGameDecorator?.GetSingleTierJackpot(Int64.MaxValue)?.Tier.DisplayType;

            // Both type fields are already updated here. When this returns early, the previously
            // shown jackpot object stays active and stays in _currentJackpotGameObject.
            if (_currentCabinet3DJackpotInfo == null || _currentCabinet3DJackpotInfo.PrefabReference == null)
            {
                UnityEngine.Debug.LogWarning("_currentCabinet3DJackpotInfo prefab is null  _currentTemplateType " + _currentTemplateType);
                return;
            }
            var instanceName = GetInstanceName(_currentTemplateType, jackpotDisplayType, _currentCabinet3DJackpotInfo.PrefabReference.name, isHiroller);

            InstantiateJackpot(instanceName);
        }

        /// <summary>
        /// Reuses the cached instance for this key when it still exists, and otherwise instantiates
        /// the current prefab under this transform.
        /// </summary>
        private void InstantiateJackpot(string name)
        {
            bool shouldInstantiateNewIstance = true;
            GameObject jackpotGameObject = null;
            
            if (_instantiatedJackpots.ContainsKey(name))
            {
                jackpotGameObject = _instantiatedJackpots[name];
                
                if (jackpotGameObject != null)
                {
                    shouldInstantiateNewIstance = false;
                }
            }

            if (shouldInstantiateNewIstance)
            {
                jackpotGameObject = Instantiator.Instantiate(_currentCabinet3DJackpotInfo.PrefabReference, this.transform);
                
                _instantiatedJackpots[name] = jackpotGameObject;
            }

            // The previous instance is only hidden, so switching back later reactivates it without
            // instantiating again.
            if (_currentJackpotGameObject != null && _currentJackpotGameObject != jackpotGameObject)
            {
                _currentJackpotGameObject.SetActive(false);
            }            

            _currentJackpotGameObject = jackpotGameObject;
            // DontSave keeps the runtime instance out of saved scenes.
            _currentJackpotGameObject.hideFlags = HideFlags.DontSave;
            _currentJackpotGameObject.name = name;
            _currentJackpotGameObject.SetActive(true);
            
            // The transform from the jackpot info is applied on every show, for new and reused
            // instances alike.
            _currentCabinet3DJackpotInfo.TransformData.SetInformation(_currentJackpotGameObject.transform);
        }

        /// <summary>
        /// Shows the None template with no text update and a bet of 0.
        /// </summary>
        public void SetJackPotDisable(Action callback = null)
        {
            SetJackpotState(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.None, false, 0, null, GameTopper.None, callback);
        }

        /// <summary>
        /// The template comes from GetJackpotTemplateType; SetJackpotType may still switch the
        /// handler type based on the topper.
        /// </summary>
        public void SetJackpotEnabled(IJackpotGameDecorator jackpotGameDecorator, GameTopper gameTopper, long currentBet = 0, Action callback = null)
        {
            var jackptHandlerType  = GetJackpotTemplateType(jackpotGameDecorator, gameTopper);
            SetJackpotState(jackptHandlerType, true, currentBet, jackpotGameDecorator, gameTopper, callback);
        }

        /// <summary>
        /// Example: a Wap template with a MightyCash topper returns the MightyCash handler type, a
        /// LinkedJackpotHandler, while the prefab is still chosen by the Wap template. Other
        /// toppers return the template type unchanged.
        /// </summary>
        private Jackpot3D.Cabinet3DJackpotsInfo.JackpotType GetJackpotHandlerType(GameTopper gameTopper, Jackpot3D.Cabinet3DJackpotsInfo.JackpotType templateType)
        {
            if (HasJackpotGameSpecialTopper(gameTopper))
            {
                switch (gameTopper)
                {
                    case GameTopper.FastCash:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.FastCash;
                    case GameTopper.MapProgression:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MapProgression;
                    case GameTopper.MightyCash:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCash;
                    case GameTopper.CashmanFever:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.CashmanFever;
                    case GameTopper.MightyCashDoubleUp:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.MightyCashDoubleUp;
                    case GameTopper.JackpotWishes:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.JackpotWishes;
                    case GameTopper.LightningCashDoubleUp:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LightningCash;
                    case GameTopper.LibertyLink:
                        return Jackpot3D.Cabinet3DJackpotsInfo.JackpotType.LibertyLink;
                }
            }

            return templateType;
        }

        /// <summary>
        /// SetJackpotType runs first so that the current handler and jackpot object refer to the
        /// new jackpot before the handler is filled in. The texture is whatever ApplyTexture stored
        /// last, and it is null before any cabinet load has succeeded.
        /// </summary>
        private void SetJackpotState(Jackpot3D.Cabinet3DJackpotsInfo.JackpotType jackpotType, bool hasJackpot, long currentBet, IJackpotGameDecorator jackpotGameDecorator = null, GameTopper gameTopper = GameTopper.None, Action callback = null)
        {
            SetJackpotType(jackpotType, _cabinetModelType, _isHiroller, gameTopper, jackpotGameDecorator);

            CurrentCabinetHandler.TicketGameObject = _currentJackpotGameObject;
            CurrentCabinetHandler.CabinetTexture = _texture;
            CurrentCabinetHandler.CurrentBet = currentBet;


            if (hasJackpot)
            {
                SetJackpotText(jackpotGameDecorator);
            }

            callback.Call();
        }

        /// <summary>
        /// Forwards to whichever handler SetJackpotType selected last; the force flag is passed
        /// through unchanged.
        /// </summary>
        public void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator, bool foceUpdate = false)
        {
            CurrentCabinetHandler.SetJackpotText(jackpotGameDecorator, foceUpdate);
        }
    }
}
