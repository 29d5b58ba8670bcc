/*
 * Loading screen view that fills itself with art for the game being loaded and shows download
 * progress. Awake subscribes to the presenter's GameConfiguration.OnChange, and OnExitState
 * removes that subscription. For a non-null configuration, a ProcessGroup gets one weighted step
 * for each asset load: the game logo, the game features and, for a known family name, the family
 * database and family logo. Each asset promise is bridged to its step's outcome, and the family
 * logo is requested only after the database has loaded. Progress text shows a percentage only for
 * LoadType.Game and switches back to plain text once progress passes 0.99.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.GameLoader;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class GameGenericLoaderView : PreloaderView<GameGenericLoaderPresenter>, IExitStateHandler
    {
        /// <summary>
        /// Only LoadingProgressText is added to the IsConfiguredCorrectly check; the three image
        /// and container references are not checked there.
        /// </summary>
        [SerializeField] private TextMeshProUGUI LoadingProgressText = default;
        [SerializeField] private Image GameLogo = default;
        [SerializeField] private Image GameFamily = default;
        [SerializeField] private Transform GameFeatureContainer = default;
        
        /// <summary>
        /// Set by OnLoadingTypeChanged and cleared once progress passes 0.99; while false, progress
        /// updates leave both texts alone until the load type changes again.
        /// </summary>
        private bool _shouldUsePercentageText;
        /// <summary>
        /// Filled by GameLoaderFamilyConfiguration and read by LoadGameFamilyLogo; it stays null
        /// until the database asset has loaded and cast correctly.
        /// </summary>
        private GameLoaderFamilyDatabase _gameLoaderFamilyDatabase;
        private const string GameLoaderFamilyDatabasePath = "ui/GameLoaderFamilyDatabase";
        
        private const string _progressTextTemplate = "{0} %";
        private const string _spriteAssetPathTemplate = "gametiles_{0}_textures/{1}_{2}";
        /// <summary>
        /// Example: progress 0.456 gives RoundToInt(45.6) = 46, so the text is "46 %"; 0.0 gives "0
        /// %".
        /// </summary>
        private static readonly Func<float, string> _generateProgressText = progress => string.Format(_progressTextTemplate, Mathf.RoundToInt(progress * 100));

        private GameSymbolFactory _gameSymbolFactory;
        private IList<GameObject> _gameFeaturesGo;
        
        protected override bool IsConfiguredCorrectly => base.IsConfiguredCorrectly && LoadingProgressText != null;

        /// <summary>
        /// Relies on the base class providing AssetModel and Presenter by the time Awake runs,
        /// because both are used here straight away.
        /// </summary>
        public void Awake()
        {
            _gameSymbolFactory = new GameSymbolFactory(AssetModel);
            Presenter.GameConfiguration.OnChange += OnGameConfigurationChange;
        }

        /// <summary>
        /// Pairs with the subscription made in Awake; without it, configuration changes would keep
        /// reaching this view after the state ends.
        /// </summary>
        public void OnExitState()
        {
            Presenter.GameConfiguration.OnChange -= OnGameConfigurationChange;
        }

        /// <summary>
        /// A null configuration is ignored: no process group is built and nothing is loaded.
        /// </summary>
        private void OnGameConfigurationChange(IGameConfiguration gameConfiguration)
        {
            if(gameConfiguration != null)
            {
                // Failures that reach the group outcome are only logged as a warning; each loader
                // also logs its own error.
                var processGroup = new ProcessGroup();
                processGroup.OutCome.Fail(exception =>
                {
                    Log.Warn(this, "Processes error " + exception.ToString());
                });

                if (!gameConfiguration.FamilyName.IsNullOrEmptyOrWhiteSpace())
                {
                    var familyAssetType = GetFamilyType(gameConfiguration.FamilyName);
                    
                    // An unknown family skips both family steps, so the group then holds just the
                    // game logo and game features steps.
                    if (familyAssetType != GameFamilyType.UNKOWN)
                    {
                        // The family logo is requested only once the database has finished loading.
                        var loadGameLoaderFamilyConfig = processGroup.Add(1.0f);
                        var loadGameFamilyLogo = processGroup.Add(1.0f);
                        GameLoaderFamilyConfiguration()
                            .Then(() =>
                            {
                                loadGameLoaderFamilyConfig.OutCome.Dispatch();
                                LoadGameFamilyLogo(familyAssetType)
                                   .Then(loadGameFamilyLogo.OutCome.Dispatch)
                                   .Progress(loadGameFamilyLogo.OutCome.ReportProgress)
                                   .Fail(loadGameFamilyLogo.OutCome.ReportFail);
                            })
                            .Progress(loadGameLoaderFamilyConfig.OutCome.ReportProgress)
                            .Fail(loadGameLoaderFamilyConfig.OutCome.ReportFail);
                    }
                    else
                    {
                        Log.Warn(this, "GamefamiltyType is UNKOWN FamilyName: {0}", gameConfiguration.FamilyName);   
                    }
                }
                

                // The game logo step is always added; with an empty spritesheet name, LoadGameLogo
                // fails it at once instead of loading anything.
                var loadGameLogo = processGroup.Add(1.0f);
                LoadGameLogo(gameConfiguration.SpritesheetName)
                    .Then(loadGameLogo.OutCome.Dispatch)
                    .Progress(loadGameLogo.OutCome.ReportProgress)
                    .Fail(loadGameLogo.OutCome.ReportFail);

                var loadGameFeatures = processGroup.Add(1.0f);
                // The created feature objects are parented under GameFeatureContainer and kept in
                // _gameFeaturesGo once loading succeeds.
                _gameSymbolFactory.LoadGameSymbols(
                    gameConfiguration.SpritesheetName,
                    gameConfiguration.GameFeatures,
                    GameFeatureContainer)
                    .Then(gameFeatures =>
                    {
                        _gameFeaturesGo = gameFeatures;
                        loadGameFeatures.OutCome.Dispatch();
                    })
                    .Progress(loadGameFeatures.OutCome.ReportProgress)
                    .Fail(loadGameFeatures.OutCome.ReportFail);

                // Init is called only after every step has been added to the group.
                processGroup.Init();
            }
        }

        private IPromise GameLoaderFamilyConfiguration()
        {
            var outcome = new Promise();
            // The asset is loaded as a plain UnityEngine.Object and then cast, so an asset of the
            // wrong type ends up as null and takes the failure branch.
            AssetModel.LoadAsset<UnityEngine.Object>(GameLoaderFamilyDatabasePath, false)
                .Then(scriptableObject =>
                {
                    var gameLoaderFamilyDatabase = scriptableObject as GameLoaderFamilyDatabase;
                    if (gameLoaderFamilyDatabase != null)
                    {
                        _gameLoaderFamilyDatabase = gameLoaderFamilyDatabase;
                        outcome.Dispatch();
                    }
                    else
                    {
                        outcome.ReportFail(new Exception($"GameLoaderFamilyDatabase loaded but returned null at path:{GameLoaderFamilyDatabasePath}"));
                    }
                })
                .Progress(outcome.ReportProgress)
                .Fail(exception =>
                {
                    var log = $"GameLoaderFamilyDatabase Failed to load at path:{GameLoaderFamilyDatabasePath}";
                    Log.Error(this, log);
                    // The exception passed on carries no message; the path is only in the logged
                    // error.
                    outcome.ReportFail(new Exception());
                });
            return outcome;
        }

        /// <summary>
        /// Requires _gameLoaderFamilyDatabase to be loaded already; the database maps the family
        /// type to a sprite path, and a missing mapping fails without any load.
        /// </summary>
        private IPromise LoadGameFamilyLogo(GameFamilyType gameFamilyType)
        {
            var outcome = new Promise();
            
            
            // This uses the database cached by GameLoaderFamilyConfiguration, whose load the caller
            // waits for.
            if (_gameLoaderFamilyDatabase.GetAssetPathForGameFamilyType(gameFamilyType, out string assetPath))
            {
                AssetModel.LoadAsset<Sprite>(assetPath, false)
                    .Then(sprite =>
                    {
                        // The logo's parent object is activated only once a sprite has arrived.
                        GameFamily.transform.parent.gameObject.SetActive(true);
                        GameFamily.sprite = sprite;
                    })
                    .Progress(outcome.ReportProgress)
                    .Fail(exception =>
                    {
                        var log = $"Error while trying to load gamefamily with assetPath:{assetPath} linkType:{gameFamilyType.ToString()} with error:{exception.Message}";
                        Log.Error(this, log);
                        outcome.ReportFail(new Exception(log));
                    });
            }
            else
            {
                // Reads the presenter's current configuration value only to add the game id and
                // display name to the log.
                var log = $"Error while trying to find Asset For GameFamilyType:{gameFamilyType.ToString()} gameID:{Presenter.GameConfiguration.Value.GameId} gameDisplayName:{Presenter.GameConfiguration.Value.DisplayName}";
                Log.Error(this, log);
                outcome.ReportFail(new Exception(log));
            }
            
            return outcome;
        }

        //FamilyName should match enum value exactly
        private GameFamilyType GetFamilyType(string gameFamilyName)
        {
            // TryParseEnum failing, for example on a misspelled name, maps to UNKOWN, which the
            // caller treats as no family.
            return gameFamilyName.TryParseEnum<GameFamilyType>(out var gameFamilyType) ? gameFamilyType : GameFamilyType.UNKOWN;
        }
        
        private IPromise LoadGameLogo(string spritesheetName)
        {
            var outcome = new Promise();
            // Null, empty or whitespace names fail straight away instead of building an asset
            // path.
            if (!spritesheetName.IsNullOrEmptyOrWhiteSpace())
            {
                LoadSprite(spritesheetName, "logo")
                    .Then(sprite =>
                    {
                        GameLogo.transform.parent.gameObject.SetActive(true);
                        GameLogo.sprite = sprite;
                    })
                    .Progress(outcome.ReportProgress)
                    .Fail(exception =>
                    {
                        var log = $"Error while trying to load game logo with spritesheetname:{spritesheetName} with error:{exception.Message}";
                        Log.Error(this, log);
                        outcome.ReportFail(new Exception(log));
                    });
            }
            else
            {
                var log = $"Error while trying to load game with no spritesheet with reason:IsNullOrEmptyOrWhiteSpace gameID:{Presenter.GameConfiguration.Value.GameId} gameDisplayName:{Presenter.GameConfiguration.Value.DisplayName}";
                Log.Error(this, log);
                outcome.ReportFail(new Exception(log));
            }
            
            return outcome;
        }
        
        private IPromise<Sprite> LoadSprite(string spritesheetName, string tag)
        {
            // Example: spritesheetName "abc" with tag "logo" gives path
            // "gametiles_abc_textures_atlas/tile_abc" and sprite name "abc_logo".
            var spriteAssetPath = string.Format("gametiles_{0}_textures_atlas/tile_{0}", spritesheetName);
            var spriteName = $"{spritesheetName}_{tag}";
            var promise = AssetModel.LoadSprite(spriteAssetPath, spriteName, false, true);
            // This handler logs the failure and the same promise is returned, so LoadGameLogo's
            // own Fail handler logs the failure a second time.
            promise.Fail(error =>
            {
                Log.Error(this, "Failed to load the logo: " + error);
            });
            return promise;
        }

        protected override void OnLoadingTypeChanged(LoadType value)
        {
            // The downloading text is set for every load type; only the percentage text depends on
            // the type.
            LoadingText.text = Translate(Mvp.Localization.TranslationKeys.LOADING_DOWNLOADING_SLOT_TEXT);
            // Only game loads show a percentage, starting at "0 %"; other types clear the
            // percentage text.
            if (value == LoadType.Game)
            {
                _shouldUsePercentageText = true;
                LoadingProgressText.text = _generateProgressText(0.0f);
            }
            else
            {
                _shouldUsePercentageText = false;
                LoadingProgressText.text = string.Empty;
            }
        }

        protected override void OnLoadingProgressChanged(float progress)
        {
            // The base handler runs first, before the percentage logic.
            base.OnLoadingProgressChanged(progress);

            if (_shouldUsePercentageText)
            {
                // Example: 0.995 turns the percentage off, restores the downloading text and
                // clears the number; 0.5 shows "50 %".
                if (progress > 0.99f)
                {
                    // The progress can't be trusted
                    _shouldUsePercentageText = false;
                    LoadingText.text = Translate(Mvp.Localization.TranslationKeys.LOADING_DOWNLOADING_SLOT_TEXT);
                    LoadingProgressText.text = string.Empty;
                }
                else
                {
                    LoadingProgressText.text = _generateProgressText(progress);
                }
            }
        }
    }
}
