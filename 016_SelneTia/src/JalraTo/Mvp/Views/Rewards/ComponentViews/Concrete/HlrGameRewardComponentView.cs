/*
 * Game reward without a description. It skips the label lookup and text, so no description node is
 * needed, and it uses the HLR intro trigger.
 */
namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete
{
    public class HlrGameRewardComponentView : GameRewardComponentView
    {
        /// <summary>
        /// Without this, Init would throw if the prefab has no "Text_Description".
        /// </summary>
        protected override void EstablishDescriptionLabel()
        {
            //Do nothing
        }

        public override void ConsiderDescriptionText()
        {
            //Do nothing
        }

        protected override void StartGameInitAnimation()
        {
            Animator.SetTrigger("InitHLRGameReward");
        }
    }
}
