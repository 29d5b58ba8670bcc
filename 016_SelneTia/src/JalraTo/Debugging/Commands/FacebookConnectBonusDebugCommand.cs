/*
 * Debug command in the Bonuses group that injects a fake Facebook connect bonus into the bonus
 * model. The handler fetches CashmanBonusModel through Get and hands it a nested stub whose
 * members return fixed values.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Debugging;
using Selderen.CommandHandlerSystem;
using JalraTo.Mvp.Models.Bonus;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class FacebookConnectBonusDebugCommand : DebugCommand
    {
        #region Instance

        /// <summary>
        /// Each call passes a fresh stub instance to the model's FakeFacebookConnectBonus method.
        /// </summary>
        [CommandHandler(Group = "Bonuses", Name = "FacebookConnect")]
        public void TriggerFacebookConnectBonus()
        {
            CashmanBonusModel cbm = Get<CashmanBonusModel>();

            IFacebookConnectBonus fb = new FakeFacebookConnectBonus();
            cbm.FakeFacebookConnectBonus(fb);
        }

        #endregion

        #region Nested type: FakeFacebookConnectBonus

        /// <summary>
        /// The stub reports itself ready and not collected, with id 0, an amount of 1000, and no
        /// loyalty or leagues multipliers.
        /// </summary>
        public class FakeFacebookConnectBonus : IFacebookConnectBonus
        {
            #region Instance

            public string NotificationTitle
            {
                get { return String.Empty; }
            }

            /// <summary>
            /// This auto-property and LocalisedNotificationText are never assigned, so they read
            /// null, while the other notification strings read empty.
            /// </summary>
            public string LocalisedNotificationTitle { get; private set; }

            public string NotificationRef
            {
                get { return String.Empty; }
            }

            public string BannerText
            {
                get { return String.Empty; }
            }

            public bool IsReady
            {
                get { return true; }
            }

            public string LocalisedNotificationText { get; private set; }

            public string NotificationProfile
            {
                get { return String.Empty; }
            }

            public int Id
            {
                get { return 0; }
            }

            public long Amount
            {
                get { return 1000; }
            }

            public string DisplayName
            {
                get { return "Fake facebook connect bonus"; }
            }

            /// <summary>
            /// Mirrors Amount, so both read 1000.
            /// </summary>
            public long DisplayAmount
            {
                get { return Amount; }
            }

            /// <summary>
            /// Implemented explicitly, so Type is visible only through an IBonus reference.
            /// </summary>
            BonusType IBonus.Type
            {
                get { return BonusType.FacebookConnectBonus; }
            }

            /// <summary>
            /// Each read returns a new empty list rather than null, and the same holds for
            /// LeaguesMultipliers.
            /// </summary>
            public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
            {
                get { return new List<ILoyaltyMultiplier>(); }
            }

            public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
            {
                get { return new List<ILeaguesMultiplier>(); }
            }

            public bool IsCollected
            {
                get { return false; }
            }

            public string NotificationText
            {
                get { return "Fake facebook connect bonus notification"; }
            }

            public string TypeString
            {
                get { return "fake-facebook-connect-bonus"; }
            }

            #endregion
        }

        #endregion
    }
}
