/*
 * Builds the 3D cabinet shown for a game and the jackpot display mounted on it. InitCabinet works
 * out the cabinet and jackpot model type from the game's configuration and lobby tile. It then has
 * the presenter load the screen texture and cabinet prefab, instantiates the cabinet under this
 * transform and puts the texture on its screen. SetJackpotEnabled then picks a jackpot type from
 * the game's jackpot decorator and shows a cached or new jackpot prefab. It hands that prefab to a
 * per-type handler that writes the jackpot text. It relies on the model type and high-roller flag
 * stored by InitCabinet, and SetJackpotText needs a handler chosen by an earlier SetJackpotType or
 * SetJackpotEnabled.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Jackpot3D;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views.GameInfo
{
    public class CabinetView : MonoBehaviour
    {
        [SerializeField] private CabinetConfigurationDatabase _cabinetConfigurationDatabase;
        private Cabinet3DJackpotsInfo _currentCabinet3DJackpotsInfo;
        private Cabinet3DJackpotInfo _currentCabinet3DJackpotInfo;
        private CabinetInfo _currentCabinetInfo;
        /// <summary>
        /// Set from the spritesheet name in InitCabinet and overwritten by every SetJackpotType
        /// call; it is the first part of each jackpot instance name.
        /// </summary>
        private Cabinet3DJackpotsInfo.JackPotConfigurationType _cabinetModelType;
        private GameObject _currentJackpotGameObject;
        private GameObject _currentCabinetGameObject;
        private GameCabinet _cabinetType;
        private Dictionary<Cabinet3DJackpotsInfo.JackpotType, IJackpotHandler> _jackpotHandler;
        /// <summary>
        /// Handler for the jackpot type last passed to SetJackpotType; null until then, so
        /// ApplyTexture skips it and SetJackpotText cannot run before it is set.
        /// </summary>
        private IJackpotHandler _currentCabinetHandler;
        private GameCategory _category;
        private Texture _texture;
        private bool _isHiroller;
        private Cabinet3DJackpotsInfo.JackpotType _currentTemplateType;
        protected JalraTo.Views.ComponentsReference _cabinetComponentReference;
        private Renderer _cabinetBodyScreenRenderer;
        /// <summary>
        /// Caches one jackpot object per instance name, so switching between model, type and
        /// high-roller combinations reactivates objects instead of instantiating them again;
        /// inactive objects stay in the cache.
        /// </summary>
        private Dictionary<string, GameObject> _instantiatedJackpots = new Dictionary<string, GameObject>();

        public JalraTo.Views.ComponentsReference CabinetComponentReference
        {
            // Looked up lazily on the current cabinet and cached; stays null until a cabinet
            // exists, and ResetCabinetReference clears it so the next read looks at the
            // replacement cabinet.
            get
            {
                if (_cabinetComponentReference == null && _currentCabinetGameObject != null)
                {
                    _cabinetComponentReference = _currentCabinetGameObject.GetComponent<JalraTo.Views.ComponentsReference>();
                }

                return _cabinetComponentReference;
            }
        }

        protected Renderer CabinetBodyScreenRenderer
        {
            get
            {
                // Found through the cabinet's component reference under the "ScreenRenderer" key;
                // stays null while there is no cabinet or reference, and ApplyTexture then skips
                // the screen.
                if (_cabinetBodyScreenRenderer == null && CabinetComponentReference != null)
                {
                    _cabinetBodyScreenRenderer = CabinetComponentReference.Get<Renderer>("ScreenRenderer");
                }
                return _cabinetBodyScreenRenderer;
            }
        }

        protected Dictionary<Cabinet3DJackpotsInfo.JackpotType, IJackpotHandler> JackpotHandler
        {
            get
            {
                // The handler table is built on first access, so handlers exist only once a
                // jackpot type is first set.
                if (_jackpotHandler == null)
                {
                    _jackpotHandler = new Dictionary<Cabinet3DJackpotsInfo.JackpotType, IJackpotHandler>();
                    InitJackpotHandlers();
                }
                return _jackpotHandler;
            }
        }

        private void InitJackpotHandlers()
        {
            // Walks every JackpotType value, so each one has a handler and the lookup in
            // SetJackpotType finds an entry for any enum value.
            foreach (Cabinet3DJackpotsInfo.JackpotType type in Enum.GetValues(typeof(Cabinet3DJackpotsInfo.JackpotType)))
            {
                BaseJackpotHandler<TextMesh> jackpotHandler;

                switch (type)
                {
                    case Cabinet3DJackpotsInfo.JackpotType.None:
                        jackpotHandler = new NoneJackpotHandler<TextMesh>();
                        break;

                    case Cabinet3DJackpotsInfo.JackpotType.Single:
                        jackpotHandler = new SingleJackpotHandler<TextMesh>();
                        break;

                    case Cabinet3DJackpotsInfo.JackpotType.Sap:
                        jackpotHandler = new SapJackpotHandler<TextMesh>();
                        break;

                    case Cabinet3DJackpotsInfo.JackpotType.Wap:
                        jackpotHandler = new WapJackpotHandler<TextMesh>();
                        break;

                    case Cabinet3DJackpotsInfo.JackpotType.LightningLink:
                        jackpotHandler = new LightningLinkJackpotHandler<TextMesh>();
                        break;

                    // Values without a dedicated handler fall back to the None handler rather than
                    // leaving a gap in the table.
                    default:
                        jackpotHandler = new NoneJackpotHandler<TextMesh>();
                        break;
                }

                // Every handler writes its text by setting the TextMesh text directly.
                jackpotHandler.UpdateTextFunction = (component, msgText) => component.text = msgText;
                _jackpotHandler[type] = jackpotHandler;
            }
        }

        private string GetTextureScreenPath(string spriteSheetName)
        {
            // The path is the fixed folder, the spritesheet name and the cabinet's suffix joined
            // with no separators: for spritesheet "abc" and suffix "_x" it gives
            // "gametiles_texture/abc_x".
            return "gametiles_texture/" + spriteSheetName + _currentCabinetInfo.ScreenPathTextureSuffix;
        }

        private string GetCabinetPrefabPath()
        {
            return _currentCabinetInfo.PrefabPath;
        }

        public void InitCabinet(GameInfoPresenter gameInfoPresenter, IGameConfiguration configuration, Action callback)
        {
            // The category decides the high-roller flag that SetJackpotEnabled later uses to pick
            // the jackpot prefab variant.
            _category = gameInfoPresenter.CurrentCategory;
            _isHiroller = _category == GameCategory.HighRollerRoom;

            _cabinetModelType = _cabinetConfigurationDatabase.GetJackpotJackPotConfigurationTypeByGameSpritesheetName(configuration.SpritesheetName);
            // The cabinet comes on the game's lobby tile, which the game model keeps.
            var tile = FindObjectOfType<ModelLocator>().Get<SelneTia.Framework.Mvp.Models.Games.IGameModel>().GetGameTileConfiguration(configuration);
            // A game with no tile is treated as an Unknown cabinet, and the database is still
            // asked for that cabinet's info.
            _cabinetType = tile == null ? GameCabinet.Unknown : tile.CabinetType;
            // This must be set before the two path helpers below, which both read it.
            _currentCabinetInfo = _cabinetConfigurationDatabase.GetCabinetInfo(_cabinetType);

            string texturePath = GetTextureScreenPath(configuration.SpritesheetName);
            string cabinetPrefabPath = GetCabinetPrefabPath();

            gameInfoPresenter.LoadCabinetAssets(texturePath, cabinetPrefabPath,
                (texture, prefab) =>
                {
                    // The cabinet is instantiated before the texture is applied because the screen
                    // renderer is looked up on the new cabinet; the callback runs only after both,
                    // and a load error is only logged, with no callback.
                    InstantiateCabinetPrefab(prefab);
                    ApplyTexture(texture);
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                },
                errorMsg => Log.Error(this, errorMsg));
        }

        private void InstantiateCabinetPrefab(GameObject prefab)
        {
            // An existing cabinet is kept when its name matches the prefab, so reloading the same
            // cabinet does not rebuild it.
            if (_currentCabinetGameObject == null || prefab.name != _currentCabinetGameObject.name)
            {
                ResetCabinetReference();
                _currentCabinetGameObject = Instantiate(prefab);
                // Instantiate gives the copy a changed name, so it is renamed to the prefab's
                // name; otherwise the name check above would never match and the cabinet would be
                // rebuilt on every load.
                _currentCabinetGameObject.name = prefab.name;

                Transform cabinetPrefabTransform = _currentCabinetGameObject.transform;

                cabinetPrefabTransform.parent = transform;
                // The cabinet's stored transform data is applied after it is parented to this
                // view.
                _currentCabinetInfo.TransformData.SetInformation(cabinetPrefabTransform);
            }
        }

        private void DestroyGameObject(GameObject obj)
        {
            Destroy(obj);
        }

        private void ResetCabinetReference()
        {
            // Destroys the old cabinet and drops the cached component reference and renderer, so
            // the lazy getters look them up again on the cabinet instantiated next.
            DestroyGameObject(_currentCabinetGameObject);
            _cabinetComponentReference = null;
            _cabinetBodyScreenRenderer = null;
        }

        private void ApplyTexture(Texture texture)
        {
            // The texture is kept so SetJackpotEnabled can pass it to a handler chosen after the
            // assets load.
            _texture = texture;

            if (CabinetBodyScreenRenderer != null)
            {
                CabinetBodyScreenRenderer.material.mainTexture = _texture;
            }

            // If a jackpot handler was already chosen, it gets the new texture as well.
            if (_currentCabinetHandler != null)
            {
                _currentCabinetHandler.CabinetTexture = _texture;
            }
        }

        private Cabinet3DJackpotsInfo.JackpotType GetJackpotTemplateType(IJackpotGameDecorator jackpotGameDecorator)
        {
            // Checks run in a fixed priority order: Lightning Link, then Single, Sap and Wap. A
            // decorator with both Single and Wap jackpots gives Single, and a null decorator or
            // one with none of these gives None.
            if (jackpotGameDecorator != null)
            {
                if (jackpotGameDecorator.HasLightningLink())
                {
                    return Cabinet3DJackpotsInfo.JackpotType.LightningLink;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.Single))
                {
                    return Cabinet3DJackpotsInfo.JackpotType.Single;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.Sap))
                {
                    return Cabinet3DJackpotsInfo.JackpotType.Sap;
                }

                if (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.Wap))
                {
                    return Cabinet3DJackpotsInfo.JackpotType.Wap;
                }
            }

            return Cabinet3DJackpotsInfo.JackpotType.None;
        }

        private string GetInstanceName(Cabinet3DJackpotsInfo.JackpotType jackpotType, bool isHiroller)
        {
            // For model type M, type Sap and high roller, the name is "M_Sap_True", so each model,
            // type and flag combination gets its own cache entry.
            string instanceName = _cabinetModelType + "_" + jackpotType + "_" + isHiroller;
            return instanceName;
        }

        public void SetJackpotType(Cabinet3DJackpotsInfo.JackpotType jackpotType, Cabinet3DJackpotsInfo.JackPotConfigurationType cabinetModelType, bool isHiroller)
        {
            _currentTemplateType = jackpotType;
            _cabinetModelType = cabinetModelType;

            // Loads the jackpot set for the model type, then the entry for this jackpot type and
            // high-roller flag, whose prefab and transform data InstantiateJackpot uses.
            _currentCabinet3DJackpotsInfo = _cabinetConfigurationDatabase.GetJackpotInfo(_cabinetModelType);
            _currentCabinet3DJackpotInfo = _currentCabinet3DJackpotsInfo.Get(jackpotType, isHiroller);

            _currentCabinetHandler = JackpotHandler[_currentTemplateType];

            InstantiateJackpot(GetInstanceName(jackpotType, isHiroller));
        }

        private void InstantiateJackpot(string name)
        {
            bool isNewInstantiated = true;
            GameObject jackpotObject = null;

            // A cached entry is reused only while its object still exists; an entry whose object
            // was destroyed falls through and is replaced by a new instance under the same name.
            if (_instantiatedJackpots.ContainsKey(name))
            {
                jackpotObject = _instantiatedJackpots[name];

                if (jackpotObject != null)
                {
                    isNewInstantiated = false;
                    jackpotObject.SetActive(true);
                }
            }

            if (isNewInstantiated)
            {
                jackpotObject = Instantiate(_currentCabinet3DJackpotInfo.PrefabReference);
                jackpotObject.transform.parent = transform;
                _instantiatedJackpots[name] = jackpotObject;
            }

            // The transform data is applied on every call, so a reused object is also repositioned
            // for the current entry.
            _currentCabinet3DJackpotInfo.TransformData.SetInformation(jackpotObject.transform);

            // Only one jackpot object is active at a time: the previous one is hidden unless it is
            // the same object being reshown.
            if (_currentJackpotGameObject != null && _currentJackpotGameObject != jackpotObject)
            {
                _currentJackpotGameObject.SetActive(false);
            }

            _currentJackpotGameObject = jackpotObject;
            // DontSave keeps the jackpot object out of saved scenes, and the object is renamed to
            // its cache key.
            _currentJackpotGameObject.hideFlags = HideFlags.DontSave;
            _currentJackpotGameObject.name = name;
            _currentJackpotGameObject.SetActive(true);
        }

        public void SetJackpotEnabled(IJackpotGameDecorator jackpotGameDecorator)
        {
            // Uses the model type and high-roller flag stored by InitCabinet, then gives the
            // chosen handler the active jackpot object and the stored texture before writing the
            // text.
            SetJackpotType(GetJackpotTemplateType(jackpotGameDecorator), _cabinetModelType, _isHiroller);
            _currentCabinetHandler.TicketGameObject = _currentJackpotGameObject;
            _currentCabinetHandler.CabinetTexture = _texture;
            SetJackpotText(jackpotGameDecorator);
        }

        public void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            // Throws if no handler has been chosen yet, since the current handler is dereferenced
            // directly.
            _currentCabinetHandler.SetJackpotText(jackpotGameDecorator);
        }
    }
}
