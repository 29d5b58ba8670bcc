/*
 * Builds symbol GameObjects for game features by loading a template prefab, sprites and a symbol
 * database through the asset model, and joins these loads with promises and process groups.
 * LoadGameSymbols starts one LoadGameSymbol per feature and gathers the results into one list.
 * Each LoadGameSymbol picks a template from which of the feature's icon name, title and
 * description are non-blank, and starts only the loads those fields need. When its group
 * completes, it fills the instantiated template's image, symbol and text. Each loader logs a
 * warning on failure and fails its own promise, and the symbol database field is shared across
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Extensions.Unity;
using SelneTia.JalraTo.Data.GameLoader;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class GameSymbolFactory : IGameSymbolFactory
    {
        //	DATA ==========================
        //	Members
        private readonly IAssetModel _assetModel;
        /// <summary>
        /// Symbol database cached on the instance. It is written each time a feature with a title
        /// loads it, and read when a title is turned into a sprite path.
        /// </summary>
        private GameSymbolDatabase _gameSymbolDatabase;
        
        //constants
        private readonly int _gameSymbolImageID = Animator.StringToHash(_gameSymbolImage);
        /// <summary>
        /// Hashes of the same part names that are appended to the template path;
        /// ComponentsReference.Get is called with these keys to reach the template's Image, Feature
        /// and Text parts.
        /// </summary>
        private readonly int _gameSymbolFeatureID = Animator.StringToHash(_gameSymbolFeature);
        private readonly int _gameSymbolTextID = Animator.StringToHash(_gameSymbolText);
        
        private const string GameSymbolDatabasePath = "ui/GameSymbolDatabase";
        /// <summary>
        /// Base template path; GetGameSymbolTemplate appends the part names below to it.
        /// </summary>
        private const string _gameFeaturePrefab = "ui/GameSymbol";
        private const string _gameSymbolImage = "Image";
        private const string _gameSymbolFeature = "Feature";
        private const string _gameSymbolText = "Text";
        /// <summary>
        /// {0} is the lowercased spritesheet name and {1} is the last two characters of the icon
        /// name; see SpriteAssetPath.
        /// </summary>
        private const string _spriteAssetPathFeatureTemplate = "gametiles_{0}_textures/{0}_preloader_game_symbol_{1}";
        
        //	LIFECYCLE ==========================
        public GameSymbolFactory(IAssetModel assetModel)
        {
            // A null asset model is rejected up front with ArgumentException, since every load in
            // this class goes through it.
            if (assetModel == null)
                throw new ArgumentException("This argument is null", "assetModel");
            
            _assetModel      = assetModel;
        }


        //	IMPLEMENTATION OF IGAMESYMBOLFACTORY  ==========================
        public IPromise<IList<GameObject>> LoadGameSymbols(string spritesheetName,
                                                           ICollection<IGameFeature> gameFeatures,
                                                           Transform parentContainer)
        {
            // Dispatched with the collected list from the group's Then handler, or failed with the
            // group's exception after a warning is logged.
            var outcome = new Promise<IList<GameObject>>();
            // Filled in the order each symbol finishes loading, which can differ from the order of
            // gameFeatures.
            var gameFeaturesPrefabs = new List<GameObject>();

            ProcessGroup loadGameSymbols = new ProcessGroup();
            loadGameSymbols.OutCome.Then(() =>
                                         {
                                             outcome.Dispatch(gameFeaturesPrefabs);
                                         })
                           .Progress(outcome.ReportProgress)
                           .Fail(exception =>
                                 {
                                     Log.Warn(this, "Processes error {0}", exception);
                                     outcome.ReportFail(exception);
                                 });

            //load all features prefabs
            foreach (IGameFeature gameFeature in gameFeatures)
            {
                // One process per feature. It is dispatched only after the symbol has been added
                // to the list, so each symbol is in the list before its process reports done.
                ProcessGroup.Process gameObjectFeatureLoading    = loadGameSymbols.Add();
                LoadGameSymbol(spritesheetName, gameFeature, parentContainer)
                .Then(gameFeaturePrefab =>
                      {
                          gameFeaturesPrefabs.Add(gameFeaturePrefab);
                          gameObjectFeatureLoading.OutCome.Dispatch();
                      })
                .Progress(gameObjectFeatureLoading.OutCome.ReportProgress)
                .Fail(gameObjectFeatureLoading.OutCome.ReportFail);
            }
            
            // Init is called after every process has been added, so the group starts with all of
            // them registered.
            loadGameSymbols.Init();
            
            return outcome;
        }
        

        public IPromise<GameObject> LoadGameSymbol(string spritesheetName,
                                                   IGameFeature gameFeature,
                                                   Transform parentContainer)
        {
            var outcome = new Promise<GameObject>();
            // These flags are filled by LoadGameFeatureTemplate through out parameters and read
            // both by the branches below and by the completion handler.
            bool hasGameSymbolImage = false;
            bool hasGameSymbolFeature = false;
            bool hasGameSymbolText = false;
            // Replaced by the instantiated template once the prefab loads; the completion handler
            // reads whichever object is stored here at that point.
            GameObject gameFeatureGO = new GameObject();
            Sprite featureIcon = null;
            Sprite featureSymbol = null;
            
            ProcessGroup loadGameSymbol = new ProcessGroup();
            // The completion handler fills the template parts that match the set flags, then
            // dispatches the GameObject. If ComponentsReference is missing, the promise fails
            // instead.
            loadGameSymbol.OutCome.Then(() =>
                                        {
                                            var componentsReference = gameFeatureGO.GetComponent<ComponentsReference>();
                                            if (componentsReference != null)
                                            {
                                                if (hasGameSymbolImage)
                                                {
                                                    var symbolImage = componentsReference.Get<Image>(_gameSymbolImageID);
                                                    if (symbolImage != null)
                                                    {
                                                        symbolImage.sprite = featureIcon;
                                                    }
                                                    else
                                                    {
                                                        outcome.ReportFail(new Exception($"Error getting GetComponent<ComponentsReference> _gameSymbolImageID is null"));
                                                    }
                                                }
                                                    

                                                if (hasGameSymbolFeature)
                                                {
                                                    var symbolFeature = componentsReference.Get<Image>(_gameSymbolFeatureID);
                                                    if (symbolFeature != null)
                                                    {
                                                        symbolFeature.sprite = featureSymbol;
                                                    }
                                                    else
                                                    {
                                                        outcome.ReportFail(new Exception($"Error getting GetComponent<ComponentsReference> _gameSymbolFeatureID is null"));
                                                    }
                                                }
                                                

                                                if (hasGameSymbolText)
                                                {
                                                    var symbolText = componentsReference.Get<TextMeshProUGUI>(_gameSymbolTextID);
                                                    if (symbolText != null)
                                                    {
                                                        // The description goes into the text part only when
                                                        // it is non-blank, which matches the template chosen
                                                        // for it.
                                                        symbolText.text = gameFeature.Description;
                                                    }
                                                    else
                                                    {
                                                        outcome.ReportFail(new Exception($"Error getting GetComponent<ComponentsReference> _gameSymbolTextID is null"));
                                                    }
                                                }
                                                
                                                outcome.Dispatch(gameFeatureGO);
                                            }
                                            else
                                            {
                                                outcome.ReportFail(new Exception($"Error getting GetComponent<ComponentsReference>"));
                                            }
                                        })
                           .Fail(exception =>
                                 {
                                     Log.Warn(this, "Processes error {0}", exception);
                                     outcome.ReportFail(exception);
                                 });
            
            //load template prefab
            ProcessGroup.Process gameSymbolTemplate = loadGameSymbol.Add();
            // The out flags are assigned synchronously inside this call, before any Then runs.
            // They are therefore already set when the image and symbol branches below test them.
            LoadGameFeatureTemplate(gameFeature, out hasGameSymbolImage, out hasGameSymbolFeature, out hasGameSymbolText)
               .Then(prefab =>
                    {
                        // The instantiated copy is parented and filled, not the prefab. Passing
                        // false to SetParent keeps the local position, rotation and scale instead
                        // of the world ones.
                        gameFeatureGO = Instantiator.Instantiate(prefab);
                        gameFeatureGO.transform.SetParent(parentContainer, false);
                        gameSymbolTemplate.OutCome.Dispatch();
                    })
               .Progress(gameSymbolTemplate.OutCome.ReportProgress)
               .Fail(gameSymbolTemplate.OutCome.ReportFail);
            
            //load feature image
            if (hasGameSymbolImage)
            {
                ProcessGroup.Process gameSymbolImage = loadGameSymbol.Add();
                // The lowercased spritesheet name fills both {0} slots of the sprite path
                // template.
                LoadGameSymbolSprite(spritesheetName.ToLower(), gameFeature.IconName)
                   .Then(gameFeatureIcon =>
                        {
                            featureIcon = gameFeatureIcon;
                            gameSymbolImage.OutCome.Dispatch();
                        })
                   .Progress(gameSymbolImage.OutCome.ReportProgress)
                   .Fail(gameSymbolImage.OutCome.ReportFail);
            }
            
            // A title needs two loads: the database that maps symbol types to asset paths, and the
            // symbol sprite looked up through it.
            if (hasGameSymbolFeature)
            {
                //load Game symbol database
                ProcessGroup.Process gameGameSymbolDatabase = loadGameSymbol.Add();
                LoadGameSymbolDatabase()
                   .Then(configGameSymbolDatabase =>
                        {
                            _gameSymbolDatabase = configGameSymbolDatabase;
                            gameGameSymbolDatabase.OutCome.Dispatch();
                        })
                   .Progress(gameGameSymbolDatabase.OutCome.ReportProgress)
                   .Fail(gameGameSymbolDatabase.OutCome.ReportFail);
                
                //load feature symbol
                ProcessGroup.Process gameSymbolFeature = loadGameSymbol.Add();
                // Calls the private single-argument overload, which parses the title and reads
                // _gameSymbolDatabase to find the sprite path.
                LoadGameSymbol(gameFeature.Title)
                   .Then(gameSymbolSprite =>
                        {
                            featureSymbol = gameSymbolSprite;
                            gameSymbolFeature.OutCome.Dispatch();
                        })
                   .Progress(gameSymbolFeature.OutCome.ReportProgress)
                   .Fail(gameSymbolFeature.OutCome.ReportFail);
            }
            
            loadGameSymbol.Init();
            return outcome;
        }
        
        private IPromise<GameObject> LoadGameFeatureTemplate(IGameFeature gameFeature, 
                                                                        out bool hasGameSymbolImage, 
                                                                        out bool hasGameSymbolFeature, 
                                                                        out bool hasGameSymbolText)
        {
            // A field counts as present only when it is not null, empty or whitespace; a
            // description of "  ", for example, selects no text part.
            hasGameSymbolImage = !gameFeature.IconName.IsNullOrEmptyOrWhiteSpace();
            hasGameSymbolFeature = !gameFeature.Title.IsNullOrEmptyOrWhiteSpace();
            hasGameSymbolText = !gameFeature.Description.IsNullOrEmptyOrWhiteSpace();

            var gameSymbolPrefabPath = GetGameSymbolTemplate(hasGameSymbolImage, hasGameSymbolFeature, 
                hasGameSymbolText);

            IPromise<GameObject> outcome = new Promise<GameObject>();
            LoadAsset<GameObject>(gameSymbolPrefabPath, false)
               .Then(gameObject =>
                    {
                        // A load that succeeds with a null asset still fails this promise, and the
                        // failure names the template path.
                        if (gameObject != null)
                        {
                            outcome.Dispatch(gameObject);
                        }
                        else
                        {
                            outcome.ReportFail(new Exception($"gameSymbolTemplate not found:{gameSymbolPrefabPath}"));
                        }
                    })
               .Progress(outcome.ReportProgress)
               .Fail(exception =>
                    {
                        // Only the inner exception's message is carried into the new exception
                        // passed on.
                        string error = string.Format("Error while loading LoadGameFeatureTemplate with inner exception:{0}", 
                                                    exception.Message);
                        Log.Warn(this, error);
                        outcome.ReportFail(new Exception(error));
                    });
            
            return outcome;
        }

        private static string GetGameSymbolTemplate(bool hasGameSymbolImage,
                                                                        bool hasGameSymbolFeature,
                                                                        bool hasGameSymbolText)
        {
            // Parts follow the base path in the fixed order Image, Feature, Text; parts that are
            // absent are null here and dropped below.
            string[] gameSymbolTemplateNames = new[]
            {
                _gameFeaturePrefab,
                hasGameSymbolImage ? _gameSymbolImage       : null,
                hasGameSymbolFeature ? _gameSymbolFeature   : null,
                hasGameSymbolText   ? _gameSymbolText       : null,
            };
                    
            // Example: icon and description without a title give "ui/GameSymbol" + "Image" +
            // "Text" = "ui/GameSymbolImageText".
            var gameSymbolPrefabPath = string.Join(string.Empty, gameSymbolTemplateNames.Where(x => x != null).ToArray());
            return gameSymbolPrefabPath;
        }

        private IPromise<Sprite> LoadGameSymbolSprite(string game, string spriteType)
        {
            IPromise<Sprite> outcome = new Promise<Sprite>();
            var assetPath = SpriteAssetPath(game, spriteType);
            // Writes the computed sprite path to the Unity console on every call.
            UnityEngine.Debug.Log($"LoadGameSymbolSprite {assetPath}");
            LoadAsset<Sprite>(assetPath, false)
            .Then(gameSymbolSprite =>
                 {
                     // A null sprite fails the promise with the path instead of being dispatched.
                     if (gameSymbolSprite != null)
                     {
                         outcome.Dispatch(gameSymbolSprite);
                     }
                     else
                     {
                         outcome.ReportFail(new Exception($"SpriteAssetPath not found:{assetPath}"));
                     }
                 })
            .Progress(outcome.ReportProgress)
            .Fail(exception =>
                 {
                     string error = string.Format("Error while loading LoadGameSymbolSprite with inner exception:{0}", 
                                                  exception.Message);
                     Log.Warn(this, error);
                     outcome.ReportFail(new Exception(error));
                 });
            
            return outcome;
        }
        
        private IPromise<GameSymbolDatabase> LoadGameSymbolDatabase()
        {
            IPromise<GameSymbolDatabase> outcome = new Promise<GameSymbolDatabase>();
            _assetModel.LoadAsset<UnityEngine.Object>(GameSymbolDatabasePath, false)
               .Then(configurationPrefab =>
                    {
                        // The asset is loaded as UnityEngine.Object and cast. An asset of another
                        // type becomes null here and fails the promise instead of being
                        // dispatched.
                        var gameAssetConfig = configurationPrefab as GameSymbolDatabase;
                        if (gameAssetConfig != null)
                        {
                            outcome.Dispatch(gameAssetConfig);
                        }
                        else
                        {
                            outcome.ReportFail(new Exception($"GameSymbolDatabase Failed to load at path:{GameSymbolDatabasePath}"));
                        }
                    })
               .Progress(outcome.ReportProgress)
               .Fail(exception =>
                    {
                        string error =
                            string.Format("Error while loading LoadGameSymbolDatabase with inner exception:{0}",
                                          exception.Message);
                        Log.Warn(this, error);
                        outcome.ReportFail(new Exception(error));
                    });
            
            return outcome;
        }

        private IPromise<Sprite> LoadGameSymbol(string featureSymbolType)
        {
            IPromise<Sprite> outcome = new Promise<Sprite>();
            GameSymbolType gameSymbolType = GameSymbolType.UNKNOWN;
            // The feature title must parse as a GameSymbolType. gameSymbolType starts as UNKNOWN
            // only because it is needed for the out call.
            if (featureSymbolType.TryParseEnum(out gameSymbolType))
            {
                string symbolAssetPath = string.Empty;
                // When the database returns false for the parsed type, the promise fails and the
                // message names the type.
                if (_gameSymbolDatabase.GetAssetPathForGameSymbolType(gameSymbolType, out symbolAssetPath))
                {
                    LoadAsset<Sprite>(symbolAssetPath, false)
                       .Then(gameFeatureSprite =>
                            {
                                outcome.Dispatch(gameFeatureSprite);
                            })
                       .Progress(outcome.ReportProgress)
                       .Fail(exception =>
                            {
                                string error =
                                    string.Format("Error while loading LoadGameSymbol with inner exception:{0}",
                                                  exception.Message);
                                Log.Warn(this, error);
                                outcome.ReportFail(new Exception(error));
                            });
                }
                else
                {
                    outcome.ReportFail(new Exception($"failed to GetAssetPathForGameSymbolType:{gameSymbolType.ToString()}"));
                }
                
            }
            else
            {
                outcome.ReportFail(new Exception($"failed to parse featureSymbolType:{featureSymbolType}"));
            }
            
            return outcome;
        }

        private static string SpriteAssetPath(string game, string spriteType)
        {
            // The last two characters of the icon name become the image index. For example, game
            // "abc" and spriteType "icon07" give
            // "gametiles_abc_textures/abc_preloader_game_symbol_07". A name shorter than two
            // characters makes Substring throw.
            string imageIndex = spriteType.Substring(spriteType.Length - 2, 2);

            return string.Format(_spriteAssetPathFeatureTemplate, game, imageIndex);
        }


        /// <summary>
        /// Shared loader for templates and sprites. Every caller in this class passes asyncMode
        /// false and leaves useCache true.
        /// </summary>
        private IPromise<T> LoadAsset<T>(string assetPath, bool asyncMode = true, bool useCache = true)
            where T : UnityEngine.Object
        {
            var genericPromise =
                _assetModel.
                    LoadAsset<T>(assetPath, asyncMode: asyncMode, useCache: useCache).
                        Fail(error =>
                             {
                                 // Logs the asset path and the requested type on failure; each
                                 // caller's own Fail handler then reports its own exception.
                                 Log.Warn(this,
                                          "Failed to load the asset:{0} type:{1} exception:{2}",
                                          assetPath, typeof(T), error);
                             });

            // The Fail chain is cast back to IPromise<T> so that callers can attach typed Then
            // handlers.
            var assetPromise = genericPromise as IPromise<T>;

            return assetPromise;
        }
    }
}
