/*
 * Loads the 2D jackpot configuration asset and picks from it the ticker prefab for a given game
 * and display target. Both public loaders first call LoadConfiguration, which loads the asset
 * through the asset model and checks its type. Once that resolves, they read the game's
 * spritesheet name to choose a configuration set and return one prefab from it. Results come back
 * through promises: failures and progress of the inner load are forwarded to the outer promise. A
 * target with no matching prefab resolves with null rather than failing.
 */
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using System;
using UnityEngine;
namespace SelneTia.JalraTo.Data.Jackpot2D
{
    public class JackpotLoader 
    {
        /// <summary>
        /// Asset path passed to the asset model; the loaded object must be a
        /// Jackpot2DConfigurationDatabase, or LoadConfiguration reports a failure.
        /// </summary>
        private const string JackpotConfigurationPath = "jackpots/Jackpot2DConfigurationDatabase";

        /// <summary>
        /// Resolves with the prefab for jackpotGame at jackpotTickerTargetType. The returned
        /// promise is created before loading starts, so callers can attach handlers even though
        /// dispatch happens later, inside the Then callback.
        /// </summary>
        public IPromise<GameObject> LoadJackpot(IAssetModel assetModel, IJackpotGameDecorator jackpotGame, JackpotTickerTargetType jackpotTickerTargetType, IGameConfiguration gameConfiguration = null)
        {
            IPromise<GameObject> promise = new Promise<GameObject>();
            LoadConfiguration(assetModel).Then(jackpot2DConfigurationDatabase =>
            {
                // Without a game configuration the name stays empty, and the database maps an
                // empty name to the Default configuration type.
                string spritesheetName = string.Empty;
                if(gameConfiguration != null)
                {
                    spritesheetName = gameConfiguration.SpritesheetName;
                }

                promise.Dispatch(GetPrefab(jackpotGame, jackpotTickerTargetType, jackpot2DConfigurationDatabase, spritesheetName));
            })
            .Fail(exception =>
            {
                promise.ReportFail(exception);
            })
             .Progress((progress) =>
             {
                 promise.ReportProgress(progress);
             });       

            return promise;
        }

        /// <summary>
        /// Same flow as LoadJackpot but for the lightning-link edge variants; no game decorator is
        /// taken, because the variant alone picks the prefab.
        /// </summary>
        public IPromise<GameObject> LoadLightniningJackpot(IAssetModel assetModel, JackpotTickerTargetType variant, IGameConfiguration gameConfiguration = null)
        {
            IPromise<GameObject> promise = new Promise<GameObject>();
            LoadConfiguration(assetModel).Then(jackpot2DConfigurationDatabase =>
            {
                string spritesheetName = string.Empty;
                if (gameConfiguration != null)
                {
                    spritesheetName = gameConfiguration.SpritesheetName;
                }

                promise.Dispatch(GetLightningLinkPrefab(jackpot2DConfigurationDatabase, spritesheetName, variant));
            })
            .Fail(exception =>
            {
                promise.ReportFail(exception);
            })
             .Progress((progress) =>
             {
                 promise.ReportProgress(progress);
             });

            return promise;
        }

        /// <summary>
        /// Narrows the loaded object to Jackpot2DConfigurationDatabase. An object of the wrong type
        /// becomes a UnityException naming the path, so callers see a dispatched value only when
        /// the cast succeeded.
        /// </summary>
        public IPromise<Jackpot2DConfigurationDatabase> LoadConfiguration(IAssetModel assetModel)
        {
            IPromise<Jackpot2DConfigurationDatabase> promise = new Promise<Jackpot2DConfigurationDatabase>();
            assetModel.LoadAsset<UnityEngine.Object>(JackpotConfigurationPath, true, false).Then(configurationPrefab =>
            {
                Jackpot2DConfigurationDatabase configuration = configurationPrefab as Jackpot2DConfigurationDatabase;
                if (configuration != null)
                {
                    promise.Dispatch(configuration);
                }
                else
                {
                    promise.ReportFail(new UnityException("jackpot2DConfigurationDatabase Failed to load at path " + JackpotConfigurationPath));
                }
            })
            .Fail(exception => {
                promise.ReportFail(exception);
            })
             .Progress((progress) =>
             {
                 promise.ReportProgress(progress);
             });

            return promise;
        }

        /// <summary>
        /// Maps a lightning-link variant to the matching left, right or top prefab, in its normal
        /// or high-limit form, from the configuration set for the game's spritesheet name. Any
        /// other target type falls to default and returns null.
        /// </summary>
        protected GameObject GetLightningLinkPrefab(Jackpot2DConfigurationDatabase jackpot2DConfigurationDatabase, string gameSpriteSheetName, JackpotTickerTargetType variant)
        {
            GameObject prefab = null;
            var tempPrefabType = jackpot2DConfigurationDatabase.GetJackpotJackPotConfigurationTypeByGameSpritesheetName(gameSpriteSheetName);
            var info = jackpot2DConfigurationDatabase.GetJackpotInfo(tempPrefabType);

            switch (variant)
            {
                case JackpotTickerTargetType.LightningLinkLeft:
                    prefab = info.LightningLinkTileViewLeft;
                    break;
                case JackpotTickerTargetType.LightningLinkLeftHighLimit:
                    prefab = info.HighLimitLightningLinkTileViewLeft;
                    break;
                case JackpotTickerTargetType.LightningLinkRight:
                    prefab = info.LightningLinkTileViewRight;
                    break;
                case JackpotTickerTargetType.LightningLinkRightHighLimit:
                    prefab = info.HighLimitLightningLinkTileViewRight;
                    break;
                case JackpotTickerTargetType.LightningLinkTop:
                    prefab = info.LightningLinkTileViewTop;
                    break;
                case JackpotTickerTargetType.LightningLinkTopHighLimit:
                    prefab = info.HighLimitLightningLinkTileViewTop;
                    break;
                default:
                    break;
            }
            return prefab;
        }

        /// <summary>
        /// Returns null for a null game. For tile-view targets, the game's jackpot kinds are
        /// checked in a fixed order: lightning link first, then Single, Sap and Wap, and the first
        /// match decides. For example, a game with both Single and Sap jackpots gets the
        /// single-jackpot prefab. In-game top-bar targets ignore the jackpot kind and use the
        /// single in-game views.
        /// </summary>
        protected GameObject GetPrefab(IJackpotGameDecorator jackpotGame, JackpotTickerTargetType jackpotTickerTargetType, Jackpot2DConfigurationDatabase jackpot2DConfigurationDatabase, string gameSpriteSheetName)
        {
            if (jackpotGame == null)
            {
                return null;
            }
            GameObject prefab = null;
            var tempPrefabType = jackpot2DConfigurationDatabase.GetJackpotJackPotConfigurationTypeByGameSpritesheetName(gameSpriteSheetName);
            var info = jackpot2DConfigurationDatabase.GetJackpotInfo(tempPrefabType);
            switch (jackpotTickerTargetType)
            {
                // A game with none of the four jackpot kinds leaves prefab null.
                case JackpotTickerTargetType.TileView:
                    if (jackpotGame.HasLightningLink())
                    {
                        prefab = info.LightningLinkTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Single))
                    {
                        prefab = info.SingleTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Sap))
                    {
                        prefab = info.SapTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Wap))
                    {
                        prefab = info.WapTileView;
                    }
                    
                    break;
                // Mirrors the normal branch but uses the high-limit prefabs for Single, Sap and
                // Wap; a lightning-link game gets the same LightningLinkTileView as in the normal
                // branch.
                case JackpotTickerTargetType.TileViewHighLimit:
                    if (jackpotGame.HasLightningLink())
                    {
                        prefab = info.LightningLinkTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Single))
                    {
                        prefab = info.HighLimitTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Sap))
                    {
                        prefab = info.HighLimitSapTileView;
                    }
                    else if (jackpotGame.HasJackpotsOfType(JackpotTemplateType.Wap))
                    {
                        prefab = info.HighLimitWapTileView;
                    }
                    
                    break;
                case JackpotTickerTargetType.InGameTopBarView:
                    prefab = info.SingleInGameView;
                    break;
                case JackpotTickerTargetType.InGameTopBarViewHighLimit:
                    prefab = info.HighLimitSingleInGameView;
                    break;
                // Lightning-link edge variants are not handled here and yield null;
                // LoadLightniningJackpot covers them.
                default:
                    break;
            }
            return prefab;
        }
    }
}
