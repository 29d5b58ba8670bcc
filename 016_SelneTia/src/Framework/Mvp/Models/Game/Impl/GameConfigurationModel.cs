/*
 * Builds the Gdk configuration for the current game by reading game, session and bet from the gdk
 * model and combining them with wallet, locale, mixer, jackpot, asset path and screen data.
 * CreateConfiguration calls one builder per section and hands the results to a single
 * GdkConfiguration constructor. The protected properties fetch current values on each access, so
 * each build reflects the state at that moment. The gdk model must already hold a current game,
 * session and bet.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.CyleBex;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Service;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Wallet;
using SelneTia.Framework.Mvp.Models.Audio;
using Elrorex.Gdk.Configuration;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    public partial class GameConfigurationModel: Model, IGameConfigurationModel
    {
        public GameConfigurationModel() {}
        /// <summary>
        /// This is the width-to-height ratio at which the landscape canvas gets no horizontal
        /// offset.
        /// </summary>
        private const float DefaultGameAspectRatio = 1.65f;

        public GdkConfiguration CreateConfiguration()
        {
            string gameName = CurrentGame.GetAlias();
            string recoveryLocation = Get<IRecoveryAssetService>().RecoveryLocation;
            Rect canvas = CreateCanvas();
            Elrorex.Gdk.Configuration.GdkAssetConfiguration assets = CreateAssetConfiguration();
            GdkSessionConfiguration session = CreateSessionConfiguration();
            GdkBetConfiguration bet = CreateBetConfiguration();
            GdkSoundConfiguration sound = CreateSoundConfiguration();
            GdkJackpotConfiguration jackpot = CreateJackpotConfiguration();
            string languageCode = Get<Locale.Impl.LocaleModel>().LanguageCode;

            GdkConfiguration ret = new GdkConfiguration(gameName, recoveryLocation, languageCode, canvas, assets, session, bet, sound, jackpot);
            return ret;
        }

        public virtual GdkAssetConfiguration CreateAssetConfiguration()
        {
            // Uses the raw (unzipped) location of the current game's zip asset, while both
            // provider paths sit under the default common asset's raw location.
            string gamePath = Get<IGameAssetsModel>().GetZipAsset(CurrentGame).LocalRawUrl;
            string providerGamesPath = Path.Combine( ProvidersPath, "GAMES" );
            string commonProvidersPath = Path.Combine( ProvidersPath, "common" );

            GdkAssetConfiguration ret = new GdkAssetConfiguration(gamePath, providerGamesPath, commonProvidersPath);
            return ret;
        }

        public GdkSessionConfiguration CreateSessionConfiguration()
        {
            string variation = CurrentGame.Variation;
            long credit = Get<IWalletModel>().ServerBalance.Value;
            string gameSession = CurrentConfiguration.GameSession;
            long token = GdkModel.CurrentToken;
            // The value passed on is the inverse of ApplyRecover: it is true when the
            // configuration says not to apply recovery.
            bool applyRecovery = !CurrentConfiguration.ApplyRecover;
            int recoveryRetries = CurrentConfiguration.RecoveryRetries;
            string rtpVariant = CurrentConfiguration.RtpVariant;

            GdkSessionConfiguration ret = new GdkSessionConfiguration(variation, credit, gameSession, token, applyRecovery, recoveryRetries, rtpVariant);
            return ret;
        }

        public GdkBetConfiguration CreateBetConfiguration()
        {
            uint betIndex = CurrentBet.BetIndex;
            long[] availableBets = CurrentBet.AvailableBets;
            uint minBetLevel = CurrentBet.MinBetLevel;
            uint maxBetLevel = CurrentBet.MaxBetLevel;
            // The multiplier comes from the game configuration rather than from
            // CurrentBet.BetMultiplier.
            int betMultiplier = CurrentGame.BetMultiplier.Value;

            GdkBetConfiguration ret = new GdkBetConfiguration(betIndex, availableBets, minBetLevel, maxBetLevel, betMultiplier);
            return ret;
        }

        public GdkSoundConfiguration CreateSoundConfiguration()
		{
		    bool muteAllSound = Get<IMixerModel>().AreAllMixersMuted();

            GdkSoundConfiguration ret = new GdkSoundConfiguration(muteAllSound);
            return ret;
        }

        public GdkJackpotConfiguration CreateJackpotConfiguration()
        {

            IEnumerable<IJackpotTierDecorator> jackpotTiers;
            // Returns null, meaning no jackpot section, when the jackpot model has no in-game
            // tiers for this game and total bet, or when the tier list is empty.
            if(Get<IJackpotsModel>().TryGetInGameJackpotTiers(CurrentGame, CurrentBet.TotalBet, out jackpotTiers))
            {
                long[] jackpotValues = jackpotTiers.Select(GetTiersCurrentValue).ToArray();
                if (jackpotValues.Length > 0)
                {
                    float jackpotUpdateInterval = Get<IJackpotsModel>().JackpotsLoadDisplayInterval;
                    GdkJackpotConfiguration ret = new GdkJackpotConfiguration(jackpotValues, jackpotUpdateInterval);
                    return ret;
                }
            }

            return null;

        }

	    private long GetTiersCurrentValue(IJackpotTierDecorator tier)
	    {
	        // A scalable tier multiplies its ticker value by a factor for the current line bet:
	        // ticker 1000 with factor 3 shows 3000, while a non-scalable tier shows 1000.
	        return !tier.IsScalable ? tier.TickerValue : tier.TickerValue * GetTiersScalingFactor(tier);
	    }

	    private long GetTiersScalingFactor(IJackpotTierDecorator tier)
	    {
	        return tier.GetScalingFactorForBet(CurrentBet.LineBet, CurrentGame.GameId);
	    }

        public Rect CreateCanvas()
        {
            float canvasScaleFactor = Get<IApplicationConfigurationModel>().CanvasScaleFactor;
            float gameXOffset = Get<IApplicationConfigurationModel>().GameXOffset;
            float gameYOffset = Get<IApplicationConfigurationModel>().GameYOffset;

            // Only Portrait uses the portrait layout; every other display mode gets the landscape
            // canvas.
            if( CurrentGame.DisplayMode == GameDisplayMode.Portrait )
            {
                return CreatePortraitCanvas( canvasScaleFactor, gameXOffset, gameYOffset );
            }
            else
            {
                return CreateLandscapeCanvas( canvasScaleFactor, gameXOffset, gameYOffset );
            }
       }

        public virtual Rect CreateLandscapeCanvas( float canvasScaleFactor, float gameXOffset, float gameYOffset )
        {
            // Taking the max and min makes the result independent of device orientation, since the
            // longer screen side is always the width.
            var width = Mathf.Max(Screen.width, Screen.height);
            var height = Mathf.Min(Screen.width, Screen.height);

            var aspectRatio = width/(float)height;
            // Example: a 2000x1000 screen gives ratio 2.0; with gameXOffset 100, x is 35 and the
            // width shrinks by 70, leaving equal side margins. With canvasScaleFactor 1 and
            // gameYOffset 200, y is 100 and the height drops by 100, so the bottom edge stays at
            // the screen's bottom. When the ratio is below 1.65, x turns negative and the canvas
            // grows wider than the screen.
            var x = (aspectRatio - DefaultGameAspectRatio) * gameXOffset;
            var y = canvasScaleFactor*(gameYOffset/aspectRatio);
            var paddingWidth = x*-2;
            var paddingHeight = y;

            var canvasRect = new Rect(x, y, width + paddingWidth, height - paddingHeight);
            return canvasRect;
        }

        #region Protected
        protected IGdkModel GdkModel
        {
            // This is looked up on every access, as are the properties below, so nothing is cached
            // between builds.
            get { return Get<IGdkModel>(); }
        }

        protected IGameConfiguration CurrentGame { get { return GdkModel.CurrentGame; } }

        protected string ProvidersPath
        {
            get
            {
                var provider = Get<IGameAssetsModel>().DefaultCommonAsset;
                return Get<IGameAssetsModel>().GetZipAsset( provider ).LocalRawUrl;
            }
        }

        protected ISelectedGameConfiguration CurrentConfiguration { get { return GdkModel.CurrentSession.Configuration; } }

        protected Data.IBetConfiguration CurrentBet { get { return GdkModel.CurrentBet; } }
        #endregion Protected
    }
}
