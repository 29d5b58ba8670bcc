/*
 * Debug command that hands the BonusModel a hard-coded Facebook connect bonus, so the bonus flow
 * can be exercised without a real one.
 */
using SelneTia.Framework.Mvp.Models.Bonus;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;
    
    /// <summary>
    /// The fake bonus is built fresh on each command call, and this behaviour does not keep it.
    /// </summary>
    public class FacebookConnectBonusDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Triggers the fake facebook connect bonus
        /// </summary>
        [CommandHandler(Description = "Trigger facebook connect bonus")]
        public void TriggerFacebookConnectBonus()
        {
            var bonusModel = Locator.Get<BonusModel>();
            var fakeFacebookConnectBonus = new FakeFacebookConnectBonus();
            bonusModel.FakeFacebookConnectBonus(fakeFacebookConnectBonus);
        }
        
        /// <summary>
        /// Fixed-value IFacebookConnectBonus: every property is a stateless getter.
        /// </summary>
        public class FakeFacebookConnectBonus : IFacebookConnectBonus
        {
            /// <summary>
            /// Implemented explicitly, so Type can only be read through an IBonus reference.
            /// </summary>
            BonusType IBonus.Type 
            {  
                get { return BonusType.FacebookConnectBonus; }
            }

            /// <summary>
            /// LeaguesMultipliers is null while LoyaltyMultipliers is an empty list, so callers see
            /// null for leagues but an empty sequence for loyalty.
            /// </summary>
            public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get { return null; } }
            public string LocalisedNotificationText { get { return string.Empty; } }
            public string LocalisedNotificationTitle { get { return string.Empty; } }
            public string BannerText { get { return string.Empty; } }

            public string NotificationTitle 
            {
                get { return string.Empty; }
            }

            public string NotificationRef 
            {
                get { return string.Empty; }
            }

            /// <summary>
            /// Reported as ready and not yet collected.
            /// </summary>
            public bool IsReady 
            { 
                get { return true; }
            }
            
            public string NotificationProfile
            {
                get { return string.Empty; }
            }
            
            public int Id
            {
                // Id is 0 for every fake instance.
                get { return 0; }
            }
            
            /// <summary>
            /// DisplayAmount reads this value, so both report 1000.
            /// </summary>
            public long Amount
            {
                get { return 1000; }
            }
            
            public string DisplayName
            {
                get { return "Fake facebook connect bonus"; }
            }
            
            public long DisplayAmount
            {
                get { return Amount; }
            }
            
            public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
            {
                // A new empty list is created on every read.
                get { return new List<ILoyaltyMultiplier>(); }
            }
            
            public bool IsCollected 
            {
                get { return false; }
            }

            /// <summary>
            /// Text fields are empty except DisplayName, NotificationText and TypeString, which
            /// carry fixed debug strings.
            /// </summary>
            public string NotificationText
            {
                get { return "Fake facebook connect bonus notification"; }
            }

            public string TypeString
            {
                get { return "fake-facebook-connect-bonus"; }
            }
        }
    }
}
