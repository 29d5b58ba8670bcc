/*
 * Switches the lobby carousel to a category and waits for the camera animation. If the category is
 * already current, it completes immediately. Otherwise it subscribes to the camera model's
 * completion event and then changes the category. It completes when the event fires, after
 * unsubscribing.
 */
using SelneTia.JalraTo.Mvp.Models.CashmanCameraAnimation;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class ChangeCategoryInCarouselAction : AbstractAction, ILocatorDependentAction
    {
        private readonly GameCategory _category;
        private readonly int _priority;

        public ChangeCategoryInCarouselAction(GameCategory category, int priority)
        {
            _category = category;
            _priority = priority;
        }

        public override int Priority => _priority;

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            var gameModel = Locator.Get<ICashmanGameModel>();
            if (_category != gameModel.CurrentGameCategory)
            {
                var cameraAnimationModel = Locator.Get<ICashmanCameraAnimationModel>();
                // Subscribing before the change means a completion raised during
                // ChangeCurrentCategory is still caught.
                cameraAnimationModel.OnAnimationComplete += OnAnimationCameraCompleted;
                gameModel.ChangeCurrentCategory(_category);
            }
            else
            {
                Complete();
            }
        }

        /// <summary>
        /// Completes on any camera completion; the finished category argument is not compared with
        /// the target category.
        /// </summary>
        private void OnAnimationCameraCompleted(GameCategory gameCategory)
        {
            var cameraAnimationModel = Locator.Get<ICashmanCameraAnimationModel>();
            cameraAnimationModel.OnAnimationComplete -= OnAnimationCameraCompleted;
            Complete();
        }
    }
}
