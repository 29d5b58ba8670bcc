/*
 * Updates the bet levels, then restarts the game and completes right after; the bets are updated
 * before the restart is requested.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class UpdateBetLevelsAction : AbstractAction, ILocatorDependentAction
    {
        public UpdateBetLevelsAction()
        {
        }

        public IModelLocator Locator { protected get; set; }

        public override int Priority => ActionsPriorities.LevelUp;

        public override void InternalExecute()
        {
            Locator.Get<ICashmanGameModel>().UpdateBets();
            Locator.Get<IGdkModel>().RestartGame();
            Complete();
        }
    }
}
