/*
 * Computes a game's jackpot display flags once, in the constructor, from an optional jackpot game
 * decorator, and exposes them read-only. A null game leaves every flag false. Otherwise the tier
 * flag comes from the game, and the scalable and mystery-gift flags are read from the single-tier
 * jackpot only when the game has a Single-type jackpot.
 */
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public class GameInfoGameJackpotConfig : IGameInfoGameJackpotConfig
    {
        private readonly bool _hasJackpot;
        private readonly bool _hasJackpotGameWithTiers;
        private readonly bool _isJackpotSingle;
        private readonly bool _isJackpotSingleScalable;
        private readonly bool _isJackpotSingleMysteryGift;

        public GameInfoGameJackpotConfig( IJackpotGameDecorator jackpotGame = null )
        {
            if( jackpotGame != null )
            {
                _hasJackpot = true;
                _hasJackpotGameWithTiers = jackpotGame.HasTiers;

                _isJackpotSingle = jackpotGame.HasJackpotsOfType( JackpotTemplateType.Single );
                if( _isJackpotSingle )
                {
                    var singleTierJackpot = jackpotGame.GetSingleTierJackpot();

                    var tier = singleTierJackpot.Tier;
                    // A Single-type game must carry a tier on its single-tier jackpot; when the
                    // tier is missing, construction stops with this exception instead of
                    // defaulting the flags.
                    if( tier == null ) throw new System.NullReferenceException( "Value cannot be null: singleTierJackpot" );

                    _isJackpotSingleScalable = tier.IsScalable;
                    _isJackpotSingleMysteryGift = ( tier.DisplayType == JackpotDisplayType.MysteryGift );
                }
                else
                {
                    _isJackpotSingleScalable = false;
                    _isJackpotSingleMysteryGift = false;
                }
            }
            else
            {
                _hasJackpot = false;
                _hasJackpotGameWithTiers = false;
                _isJackpotSingle = false;
                _isJackpotSingleScalable = false;
                _isJackpotSingleMysteryGift = false;
            }
        }

        /// <summary>
        /// Does this game has jackpot
        /// </summary>
        public bool HasJackpot { get { return _hasJackpot; } }

        /// <summary>
        /// True: game has jackpot and every jackpot has at least 2 tiers.
        /// False: game have no jackpot or at least one jackpot has only 1 tiers.
        /// </summary>
        public bool HasJackpotGameWithTiers { get { return _hasJackpotGameWithTiers; } }

        /// <summary>
        /// Does this game has a Single Jackpot
        /// </summary>
        public bool IsJackpotSingle { get { return _isJackpotSingle; } }

        /// <summary>
        /// True only when the game has a Single jackpot whose tier is scalable.
        /// </summary>
        public bool IsJackpotSingleScalable { get { return _isJackpotSingleScalable; } }

        /// <summary>
        /// True only when the game has a Single jackpot whose tier's display type is MysteryGift.
        /// </summary>
        public bool IsJackpotSingleMysteryGift { get { return _isJackpotSingleMysteryGift; } }
    }
}
