/*
 * Extends the framework user model with data pushed through the core router: account status from
 * init data, the game account id from player data, and the user's level list. Handlers subscribe
 * in Initialize and unsubscribe in Dispose, and each arrival overwrites the previous value.
 */
namespace SelneTia.JalraTo.Mvp.Models.User
{
    using System.Collections.Generic;
    using System.Linq;
    using SelneTia.JalraTo.Mvp.Models.User;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.Framework.Mvp;
    using SelneTia.Framework.Mvp.Models.Level;
    using SelneTia.Framework.Mvp.Models.User.Impl;

    public class CashmanUserModel : UserModel, ICashmanUserModel
    {
        private readonly MutableBindableProperty<List<ILevel>> _userLevels = new MutableBindableProperty<List<ILevel>>();
        private readonly MutableBindableProperty<string> _platformAccountId = new MutableBindableProperty<string>();

        public IAccountStatus AccountStatus { get; private set; }
        public string GameAccountId { get; private set; }

        public BindableProperty<List<ILevel>> UserLevels
        {
            get { return _userLevels; }
        }

        /// <summary>
        /// Follows the base model's account id, which keeps only the newest update's.
        /// </summary>
        BindableProperty<string> SelneTia.Framework.Mvp.Models.User.IUserModel.PlatformAccountId
        {
            get { return _platformAccountId; }
        }

        public long HighestLoadedLevel
        {
            get
            {
                // Asks the level model for numbers 0 through long.MaxValue and uses the last one
                // returned. With no levels the result is 0.
                var lastLevel = Get<ILevelModel>().GetLevels(0L, long.MaxValue).LastOrDefault();
                return lastLevel != null ? lastLevel.Number : 0L;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Subscribe<IPlayer>(OnPlayerData);
            CoreTechContext.Router.Subscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        protected override void Dispose()
        {
            base.Dispose();

            CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Unsubscribe<IPlayer>(OnPlayerData);
            CoreTechContext.Router.Unsubscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        protected virtual void OnInitData(IInitData initData)
        {
            AccountStatus = initData.AccountStatus;
        }

        private void OnPlayerData(IPlayer player)
        {
            GameAccountId = player.GameAccountId;
            // Copies the inherited PlatformAccountId into the bindable after each player update,
            // so listeners using the interface property see the change.
            _platformAccountId.Value = PlatformAccountId;
        }

        private void OnLevelData(IEnumerable<ILevel> levels)
        {
            // The sequence is copied into a new list, so later changes to the source do not reach
            // UserLevels, and each update sets a fresh reference.
            _userLevels.Value = new List<ILevel>(levels);
        }

    }
}
