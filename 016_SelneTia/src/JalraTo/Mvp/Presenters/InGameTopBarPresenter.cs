/*
 * Keeps a bindable portrait flag in step with the current game's display mode while the component
 * is enabled. It subscribes to game changes and also reads the current game immediately.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class InGameTopBarPresenter : PresenterBehaviour
    {
        private readonly MutableBindableProperty<bool> _isPortrait = new MutableBindableProperty<bool>();

        protected virtual GameModel GameModel => Locator.Get<GameModel>();

        #region Basic methods

        public void OnEnable()
        {
            GameModel.CurrentGame.OnChange += OnCurrentGameChanged;
            // The direct call covers a game that was set before this subscription existed.
            OnCurrentGameChanged(GameModel.CurrentGame.Value);
        }

        public void OnDisable()
        {
            GameModel.CurrentGame.OnChange -= OnCurrentGameChanged;
        }

        private void OnCurrentGameChanged(IGameConfiguration game)
        {
            // A null game leaves the flag at its last value, which starts as false.
            if (game != null)
            {
                _isPortrait.Value = game.DisplayMode == GameDisplayMode.Portrait;
            }
        }
        #endregion

        public BindableProperty<bool> IsPortrait => _isPortrait;
    }
}
