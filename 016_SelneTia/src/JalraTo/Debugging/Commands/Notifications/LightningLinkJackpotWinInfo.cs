/*
 * A canned IJackpotWinInfo made of constants: display type Wap, multiplier 1, avatar 1, value
 * 1000000, template id 0, position 1, notifications on, not the current user, and no badge or
 * scalable multiplier. Only GameId varies, and it is driven by a count of constructed instances.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class LightningLinkJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Static, so one count covers every instance of this class, and each constructor call adds
        /// one to it.
        /// </summary>
        static int _counter;

        public LightningLinkJackpotWinInfo()
        {
            _counter++;
        }

        public long? Multiplier
        {
            get { return 1; }
        }

        public JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.Wap; }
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

        public string Name
        {
            get { return "1234567890123456"; }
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

        /// <summary>
        /// The counter is read at call time, not at construction. After the first instance the
        /// count is 1, which is odd, so this gives 15. A second instance makes the count 2, so both
        /// the second and the first instance now report 1.
        /// </summary>
        public int GameId
        {
            get { return _counter%2 == 0 ? 1 : 15; }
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
