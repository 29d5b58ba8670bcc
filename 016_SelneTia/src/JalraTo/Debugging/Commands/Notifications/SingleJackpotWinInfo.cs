/*
 * Canned single jackpot win info, also the base of MysteryGiftJackpotWinInfo: multiplier 1,
 * template id 0, value 1000000, avatar 1, position 1, notifications on, not the current user, and
 * no badge or scalable multiplier. DisplayType is virtual and returns Sap here.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class SingleJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Static in this base class, so constructing a MysteryGiftJackpotWinInfo also increments
        /// it and shifts GameId for instances of both types.
        /// </summary>
        static int _counter;

        public SingleJackpotWinInfo()
        {
            _counter++;
        }

        public string ProfileName
        {
            get { return "Set Me"; }
        }

        public IBadge Badge
        {
            get { return null; }
        }

        public float? ScalableMultiplier
        {
            get { return null; }
        }

        public int? AvatarId
        {
            get { return 1; }
        }

        public virtual JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.Sap; }
        }

        public long? Multiplier
        {
            get { return 1; }
        }

        public string Name
        {
            get { return "Kitty K."; }
        }

        public string Image
        {
            get { return "http://placekitten.com/g/200/200"; }
        }

        public long Value
        {
            get { return 1000000; }
        }

        public string PlatformAccountId
        {
            get { return "0"; }
        }

        public int TemplateId
        {
            get { return 0; }
        }

        public int GameId
        {
            // Evaluated on every read from the current count: a count of 1 gives 15, a count of 2
            // gives 1, and it keeps alternating as more instances are made.
            get { return _counter % 2 == 0 ? 1 : 15; }
        }

        public int Position
        {
            get { return 1; }
        }

        public bool ShouldNotify
        {
            get { return true; }
        }

        public bool IsCurrentUser
        {
            get { return false; }
        }
    }
}
