/*
 * Canned WAP win info: display type Wap, a null multiplier where the Single and SAP fakes return
 * 1, template id 0, value 1000000, avatar 1, position 1, notifications on, not the current user,
 * and no badge or scalable multiplier.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class WapJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// A static count of constructed instances, shared by all of them and incremented once per
        /// constructor call.
        /// </summary>
        static int _counter;

        public WapJackpotWinInfo()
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
            get { return JackpotDisplayType.Wap; }
        }

        public long? Multiplier
        {
            get { return null; }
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
            // Computed on every read from the current count: odd gives 15 and even gives 1. For
            // example, if two pushes each read WinInfo, the count becomes 2, so both instances
            // report 1.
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
