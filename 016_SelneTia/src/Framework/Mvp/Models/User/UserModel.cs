/*
 * Holds the player's experience, levels and platform account id as bindable properties, fed by
 * messages from the data router. It also records the account status carried in init data. Init
 * subscribes and Destroy unsubscribes the same handler methods, so the two lists must change
 * together.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Bonuses;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.User
{
    public class UserModel : Model, IUserModel
    {
        private readonly MutableBindableProperty<IPlayerExperience> _userExperience 
            = new MutableBindableProperty<IPlayerExperience>();

        private readonly MutableBindableProperty<List<ILevel>> _userLevels 
            = new MutableBindableProperty<List<ILevel>>();

        private readonly MutableBindableProperty<string> _platformAccountId 
            = new MutableBindableProperty<string>();

        private BonusComponent _bonusComponent;

        public UserModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) 
            : base(modelLocator, router, errorModel)
        {
        }

        private BonusComponent BonusApi
        {
            get
            {
                if(_bonusComponent == null)
                {
                    _bonusComponent = Locator.GetCoreTechComponent<BonusComponent>();
                }

                return _bonusComponent;
            }
        }

        #region Public API

        public BindableProperty<IPlayerExperience> UserExperience
        {
            get { return _userExperience; }
        }

        public BindableProperty<List<ILevel>> UserLevels
        {
            get { return _userLevels; }
        }

        public BindableProperty<string> PlatformAccountId
        {
            get { return _platformAccountId; }
        }

        /// <summary>
        /// Null until the first init message arrives.
        /// </summary>
        public IAccountStatus AccountStatus
        {
            get;
            private set;
        }

        #endregion

        #region Protected Methods

        protected override void Init()
        {
            // Subscriptions are keyed by message type; Destroy must pass these same method groups
            // to detach them.
            Router.Subscribe<IInitData>(OnInitData);
            Router.Subscribe<IPlayer>(OnPlayerData);
            Router.Subscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        protected override void Destroy()
        {
            Router.Unsubscribe<IInitData>(OnInitData);
            Router.Unsubscribe<IPlayer>(OnPlayerData);
            Router.Unsubscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        protected virtual void OnInitData(IInitData initData)
        {
            // Replaced on every init message, even when the new status is null.
            AccountStatus = initData.AccountStatus;
        }
    

        private void OnLevelData(IEnumerable<ILevel> levels)
        {
            // Copies into a new list so later changes to the source sequence don't reach this
            // property; a null sequence makes the List constructor throw.
            _userLevels.Value = new List<ILevel>(levels);
        }

        private void OnPlayerData(IPlayer user)
        {
            // Null fields are skipped so partial player updates keep the earlier values; an empty
            // account id string still overwrites.
            if(user.Experience != null)
            {
                _userExperience.Value = user.Experience;
            }

            if(user.PlatformAccountId != null)
            {
                _platformAccountId.Value = user.PlatformAccountId;
            }
        }
        #endregion
        #region Public API

        public void ResetUser()
        {
            // The Atlas component is looked up from the locator on each call rather than cached.
            Locator.GetCoreTechComponent<SelneTia.CyleBex.Integration.Atlas.AtlasComponent>().DeactivatePlatformAccount();
        }

        #endregion
    }
}
