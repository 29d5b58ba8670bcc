/*
 * Holds the current piggy bank and derives its catalog and progress state from it. The bank comes
 * from router init data, from game updates that carry one, and from Update(), which asks the
 * server directly and fails its promise when no bank comes back. Each change goes through
 * UpdatePiggyBank, which rebuilds the catalog, recomputes the progress state and clears the last
 * progress update. Router progress updates are kept apart and can raise a notification. Experience
 * changes either recompute the bank state, when the level crosses the unlock level, or raise
 * UserXpChanged.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.JalraTo.Core.DataStructures.Objects;

namespace SelneTia.Cashman.Models.PiggyBank
{
    public class CashmanPiggyBankModel : Model, ICashmanPiggyBankModel
    {
        private static readonly string _piggyBankFeatureIdentifier = "piggyBank";

        /// <summary>
        /// Reused by every Update() call; it sets only the PiggyBank flag on the game-update
        /// request.
        /// </summary>
        private readonly GameUpdateRequest _piggyBankUpdateRequest = new GameUpdateRequest { PiggyBank = true };

        private ICatalogData _piggyBankCatalog;

        private readonly MutableBindableProperty<IPiggyBank> _piggyBank =
            new MutableBindableProperty<IPiggyBank>();

        private readonly MutableBindableProperty<IPiggyBankUpdate> _piggyBankUpdate =
            new MutableBindableProperty<IPiggyBankUpdate>();

        private readonly MutableBindableProperty<PiggyBankProgressState> _piggyBankState =
            new MutableBindableProperty<PiggyBankProgressState>(PiggyBankProgressState.Locked);

        /// <summary>
        /// These start values make the first experience update count as an XP change, unless that
        /// update crosses the unlock level.
        /// </summary>
        private int _userLevel = int.MinValue;
        private long _lastXp = long.MinValue;

        public event Action UserXpChanged;

        #region BINDABLE PROPERTIES

        public BindableProperty<IPiggyBank> PiggyBank => _piggyBank;

        public bool HasPiggyBank => PiggyBank.Value != null;

        public bool IsPiggyBankLocked => IsPiggyBankLevelLocked(UserModel.UserExperience.Value.Level);

        public string PiggyBankFeatureIdentifier => _piggyBankFeatureIdentifier;

        public ICatalogData PiggyBankCatalog => _piggyBankCatalog;

        public BindableProperty<IPiggyBankUpdate> PiggyBankUpdate => _piggyBankUpdate;

        public BindableProperty<PiggyBankProgressState> PiggyBankState => _piggyBankState;

        #endregion BINDABLE PROPERTIES

        private IUserModel UserModel => Get<IUserModel>();

        private ICashmanNotificationsModel NotificationModel => Get<ICashmanNotificationsModel>();

        private IDataRouterService Router => CoreTechContext.Router;

        protected override void Initialize()
        {
            Router.Subscribe<IInitData>(OnInitData);
            Router.Subscribe<IGameUpdate>(OnGameUpdate);
            Router.Subscribe<IPiggyBankUpdate>(OnPiggyBankProgressUpdate);
            // OnPiggyBankChange reads _piggyBank.Value rather than its argument, so every run
            // recomputes the catalog and state from the stored bank.
            PiggyBank.AddListenerAndCallIt(OnPiggyBankChange);
            UserModel.UserExperience.OnChange += OnPlayerExperienceUpdate;
        }

        public override void Reset()
        {
            UpdatePiggyBank(null);
        }

        private void OnInitData(IInitData data)
        {
            UpdatePiggyBank(data.PiggyBank);
        }

        private void OnPlayerExperienceUpdate(IPlayerExperience playerExperience)
        {
            // Crossing from locked to unlocked takes priority, so UserXpChanged is not raised then
            // even if XP also changed; level and XP are stored afterwards for the next comparison.
            if (IsPiggyBankLevelLocked(_userLevel) && !IsPiggyBankLevelLocked(playerExperience.Level))
            {
                OnPiggyBankChange(PiggyBank.Value);
            }
            else if (HasUserChangedXp(playerExperience.Xp))
            {
                UserXpChanged.Call();
            }

            _userLevel = playerExperience.Level;
            _lastXp = playerExperience.Xp;
        }

        private void OnGameUpdate(IGameUpdate data)
        {
            // Game updates without piggy bank data leave the current bank as it is, whereas a
            // bankless Update() response clears it.
            if (data.PiggyBank != null)
            {
                UpdatePiggyBank(data.PiggyBank);
            }
        }

        /// <summary>
        /// The promise dispatches only when the response holds a bank; a null bank or a failed call
        /// ends in ReportFail, and in both cases Finally clears the last progress update.
        /// </summary>
        public IPromise Update()
        {
            IPromise outcome = new Promise();

            CoreTechContext.Atlas.
                GameUpdateCall(_piggyBankUpdateRequest).
                Then(data =>
                {
                    if (UpdatePiggyBank(data.PiggyBank))
                    {
                        outcome.Dispatch();
                    }
                    else
                    {
                        outcome.ReportFail(new Exception("PiggyBankRequest has invalid data"));
                    }
                }).Fail(error =>
                {
                    // Clearing the bank also drops the catalog and sets the state to Locked.
                    UpdatePiggyBank(null);
                    outcome.ReportFail(error);
                }).Finally(() =>
                {
                    _piggyBankUpdate.Value = null;
                });

            return outcome;
        }

        /// <summary>
        /// Returns whether a bank is now held, so Reset's null always returns false.
        /// </summary>
        private bool UpdatePiggyBank(IPiggyBank piggyBank)
        {
            _piggyBank.Value = piggyBank;
            OnPiggyBankChange(_piggyBank.Value);
            return HasPiggyBank;
        }

        private void SetPiggyBankProgressState(string status)
        {
            // Locked wins over any status: no bank, a level below UnlockLevel, an empty status or
            // a string Enum.TryParse rejects all give Locked. Parsing is case-sensitive, so a
            // lowercase spelling of a member name falls back to Locked.
            if (IsPiggyBankLocked || status.IsNullOrEmpty())
            {
                _piggyBankState.Value = PiggyBankProgressState.Locked;
            }
            else
            {
                _piggyBankState.Value = Enum.TryParse(status, out PiggyBankProgressState progressState) ? progressState : PiggyBankProgressState.Locked;
            }
        }

        private bool IsPiggyBankLevelLocked(int userLevel)
        {
            // With no bank this is true. Example with UnlockLevel 10: level 9 gives true, and
            // levels 10 and up give false.
            return (!HasPiggyBank || (HasPiggyBank && userLevel < PiggyBank.Value.UnlockLevel));
        }

        private bool HasUserChangedXp(long userXp)
        {
            return !_lastXp.Equals(userXp);
        }

        private void OnPiggyBankChange(IPiggyBank piggyBank)
        {
            if (_piggyBank.Value != null)
            {
                _piggyBankCatalog = new CashmanCatalogData(new ICatalog[] { _piggyBank.Value.Catalog });
                SetPiggyBankProgressState(_piggyBank.Value.DisplayLevel);
            }
            else
            {
                _piggyBankCatalog = null;
                SetPiggyBankProgressState(null);
            }

            // Every bank change drops any stored progress update, so PiggyBankUpdate listeners see
            // null until the next router update.
            _piggyBankUpdate.Value = null;
        }

        private void OnPiggyBankProgressUpdate(IPiggyBankUpdate piggyBankUpdate)
        {
            if (piggyBankUpdate != null)
            {
                _piggyBankUpdate.Value = piggyBankUpdate;

                // The update is stored even when its DisplayLevel is empty; only a non-empty one
                // changes the progress state.
                if (!_piggyBankUpdate.Value.DisplayLevel.IsNullOrEmpty())
                {
                    SetPiggyBankProgressState(_piggyBankUpdate.Value.DisplayLevel);
                }

                if (_piggyBankUpdate.Value.NotifyUser)
                {
                    // F1 keeps one decimal and uses the current culture, e.g. 7 becomes "7.0" and
                    // 12.34 becomes "12.3".
                    ShowPiggyBankNotifications(_piggyBankUpdate.Value.CurrentPercentageBalance.ToString("F1"));
                }
            }
        }

        private void ShowPiggyBankNotifications(string currentPercentageBalance)
        {
            NotificationModel.ShowPiggyBankNotification(currentPercentageBalance);
        }
    }
}
