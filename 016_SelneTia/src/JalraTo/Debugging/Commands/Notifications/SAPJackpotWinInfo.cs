/*
 * Canned SAP win info: display type Sap, multiplier 1, template id 3, value 1000000, avatar 1,
 * position 1, notifications on, not the current user, and no badge or scalable multiplier. GameId
 * follows a static count of the instances created.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class SAPJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Shared by every instance of this class and incremented once per constructor call.
        /// </summary>
        static int _counter;

        public SAPJackpotWinInfo()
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

        public JackpotDisplayType DisplayType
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
            get { return 3; }
        }

        public int GameId
        {
            // Uses the count at the moment of the read. An odd count, such as 1 after the first
            // instance, gives 15, and an even count gives 1, so every existing instance changes
            // value together when another one is made.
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
