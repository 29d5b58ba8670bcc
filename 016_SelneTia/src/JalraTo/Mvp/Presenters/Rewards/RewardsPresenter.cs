/*
 * Looks up a game's unlock level by passing its configuration to the located game model and
 * reading UnlockLevel from the returned tile configuration.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Rewards
{
    using Mvp.Models.Game;
    using SelneTia.CyleBex.DataContracts;

    public class RewardsPresenter : PresenterBehaviour
    {
        protected ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }

        public int GetUnlockLevelForGame(IGameConfiguration game)
        {
            return GameModel.GetGameTileConfiguration(game).UnlockLevel;
        }
    }
}
