/*
 * Plays a game-unlock reward and shows the game's logo. Init adds a GameLogoPopulator, which finds
 * and hides the logo image. StartAnimation sets the text, sound and trigger, then shows and loads
 * the logo a moment later.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews.Concrete
{
    public class GameRewardComponentView : LabeledReward
    {
        private GameLogoPopulator _gameLogoPopulator;
        /// <summary>
        /// Kept because Invoke cannot pass arguments to DelayedLogoPopulate.
        /// </summary>
        private Reward _reward;

        public override void Init()
        {
            base.Init();
            _gameLogoPopulator = gameObject.AddComponent<GameLogoPopulator>();
            _gameLogoPopulator.Init();
        }

        public virtual void ConsiderDescriptionText()
        {
            DescriptionLabel.text = Translate(TranslationKeys.REWARD_COMPONENT_GAME_UNLOCK_DESCRIPTION);
        }

        protected virtual void StartGameInitAnimation()
        {
            Animator.SetTrigger("InitGameReward");
        }

        public override void StartAnimation(Reward reward)
        {
            _reward = reward;
            ConsiderDescriptionText();
            PlayClip("Unlock Game");
            StartGameInitAnimation();
            // Invoke looks the method up by name, so renaming DelayedLogoPopulate breaks the logo
            // without a compile error. The 0.05 s delay lets the animation start first.
            Invoke("DelayedLogoPopulate", 0.05f);
        }

        public void DelayedLogoPopulate()
        {
            _gameLogoPopulator.ShowLogo();
            _gameLogoPopulator.LoadGameLogo(_reward.Game);
        }
    }
}
