/*
 * Starts the level-up animation when a level-up is pending. Autospins are stopped first when the
 * level-up unlocked new bets. Rewards not meant for the level-up popup are collected right away.
 * The action completes synchronously on every path, including when nothing is pending.
 */
using JalraTo.Mvp.Models.LevelUp;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class TriggerLevelUpAnimationAction : AbstractAction, ILocatorDependentAction, IPresenterDependentAction
    {
        public TriggerLevelUpAnimationAction()
        {
        }

        public override int Priority => ActionsPriorities.LevelUp;

        public IModelLocator Locator { protected get; set; }
        public IBaseScreenPresenter BaseScreenPresenter { protected get; set; }

        public override void InternalExecute()
        {
            var cashmanGameModel = Locator.Get<ICashmanGameModel>();
            var gdkModel = Locator.Get<IGdkModel>();
            var levelUpModel = Locator.Get<global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel>();
            var applicationModel = Locator.Get<IApplicationModel>();

            if (!levelUpModel.IsPending)
            {
                Complete();
                return;
            }

            // Both conditions are needed: autospins keep running when no new bets were unlocked.
            if (cashmanGameModel.NewBetsUnlocked && gdkModel.IsAutospinning)
            {
                gdkModel.StopAutospins();
            }

            levelUpModel.StartLevelUpAnimation();

            // Rewards that the popup displays are not collected here.
            if (!levelUpModel.CurrentLevelUpReward.HasToBeDisplayedInLevelUpPopup())
            {
                levelUpModel.Collect();
            }

            Complete();
        }
    }
}
