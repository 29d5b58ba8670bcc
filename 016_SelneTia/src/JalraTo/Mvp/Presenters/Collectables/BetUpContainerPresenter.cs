/*
 * Decides whether the bet-up container is active and, while it is, names the highest-qualifying
 * non-live-ops box tier for the current total bet. Awake wires listeners on feature accessibility,
 * the collection-enabled flag, the current album and the bet configuration, and OnDestroy removes
 * them. A change in any of the first three re-evaluates activity. A bet change copies the total
 * bet into a local property, and the tier name is recomputed from it only while the container is
 * active.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class BetUpContainerPresenter : PresenterBehaviour
    {
        private ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();
        private IGdkModel GdkModel => Locator.Get<IGdkModel>();
        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();

        private readonly MutableBindableProperty<string> _currentMaxTierName = new MutableBindableProperty<string>();
        private readonly MutableBindableProperty<bool> _betUpActive = new MutableBindableProperty<bool>();
        /// <summary>
        /// Mirrors the total bet of the last bet configuration seen, and acts as the change signal
        /// OnTotalBetChanged listens to while active.
        /// </summary>
        private readonly MutableBindableProperty<long> _currentBet = new MutableBindableProperty<long>();
        private BindableProperty<long> CurrentBet => _currentBet;
        /// <summary>
        /// OnTotalBetChanged compares tiers against this live value from the game model, not
        /// against the bet it is passed.
        /// </summary>
        public long TotalBet => GameModel.CurrentBetConfiguration.TotalBet;

        /// <summary>
        /// Cached on first read from the album current at that time, with live-ops tiers dropped. An
        /// album change clears the cache so the next read rebuilds it, and reading it with no album throws.
        /// </summary>
        public IEnumerable<IBoxTier> BoxTiers => _boxTiers ?? (_boxTiers = CollectablesModel.CurrentAlbum.Value.BoxTiers.Where(tier => !tier.IsLiveOps));
        /// <summary>
        /// Enumerates the cached query, which is a deferred Where, so the filter runs again on each
        /// enumeration. EvaluateBetUpActive reaches it only after HasCurrentAlbum passes.
        /// </summary>
        private bool BoxTiersAreValid => BoxTiers.Any();
        private IEnumerable<IBoxTier> _boxTiers;
        public BindableProperty<string> CurrentMaxTierName => _currentMaxTierName;
        public BindableProperty<bool> BetUpActive => _betUpActive;

        private void Awake()
        {
            CollectablesModel.IsFeatureAccessible.AddListenerAndCallIt(OnFeatureAccessibleChanged);
            // Both feature flags share one handler, since any flag change only needs a full
            // re-evaluation.
            CollectablesModel.IsCollectionFeatureEnabled.OnChange += OnFeatureAccessibleChanged;

            CollectablesModel.CurrentAlbum.AddListenerAndCallIt(OnCurrentAlbumChanged);

            GdkModel.CurrentBetChanged += OnBetConfigurationChanged;
            // Seeds _currentBet from the current bet so that it holds a value before the first
            // change event.
            OnBetConfigurationChanged(GdkModel.CurrentBet);
        }

        private void OnBetConfigurationChanged(IBetConfiguration betConfiguration)
        {
            _currentBet.Value = betConfiguration.TotalBet;
        }

        private void OnCurrentAlbumChanged(IAlbum album)
        {
            _boxTiers = null;
            EvaluateBetUpActive();
        }
        private void OnFeatureAccessibleChanged(bool isFeatureAccessible) => EvaluateBetUpActive();

        private void EvaluateBetUpActive()
        {
            var active = CollectablesModel.IsFeatureAccessible.Value
                         && CollectablesModel.HasCurrentAlbum
                         && CollectablesModel.IsCollectionFeatureEnabled.Value
                         && BoxTiersAreValid;
            SetBetUpActive(active);
        }

        /// <summary>
        /// When active, listening to CurrentBet refreshes the tier name at once and on later bets.
        /// When inactive, the listener is dropped and the last tier name is left as it was.
        /// </summary>
        private void SetBetUpActive(bool active)
        {
            _betUpActive.Value = active;

            if (active)
            {
                CurrentBet.AddListenerAndCallIt(OnTotalBetChanged);
            }
            else
            {
                CurrentBet.OnChange -= OnTotalBetChanged;
            }
        }

        private void OnDestroy()
        {
            CollectablesModel.IsFeatureAccessible.OnChange -= OnFeatureAccessibleChanged;
            CollectablesModel.IsCollectionFeatureEnabled.OnChange -= OnFeatureAccessibleChanged;
            CollectablesModel.CurrentAlbum.OnChange -= OnCurrentAlbumChanged;

            GdkModel.CurrentBetChanged -= OnBetConfigurationChanged;

            // Also removed here, in case the container was still active when destroyed.
            CurrentBet.OnChange -= OnTotalBetChanged;
        }

        private void OnTotalBetChanged(long bet)
        {
            // With no non-live-ops tiers the name is not touched.
            if (!BoxTiersAreValid)
            {
                return;
            }

            // Takes the last tier in album order whose QualifyingBet has a value and is at most
            // TotalBet. For example, tiers with bets 100, 500, none and 1000 and a total bet of
            // 600 give the 500 tier. If no tier qualifies, the name becomes empty.
            var maxTier = BoxTiers.LastOrDefault(tier => tier.QualifyingBet is long && tier.QualifyingBet <= TotalBet);
            var tierName = maxTier != null ? maxTier.Name : string.Empty;
            _currentMaxTierName.Set(tierName);
        }
    }
}
