/*
 * Canned win info for the Walking Dead WAP notification: display type Wap, multiplier 3, GameId
 * 36, value 1000000, template id 0, avatar 1, position 1, notifications on, not the current user,
 * and no badge or scalable multiplier.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class WapWalkingDeadJackpotWinInfo : IJackpotWinInfo
    {
        static int _counter;

        public WapWalkingDeadJackpotWinInfo()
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
            // Returns 3, whereas WapJackpotWinInfo returns null for the same property.
            get { return 3; }
        }

        public string Name
        {
            get { return "Zombie K."; }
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
            // Returns the constant 36 on every read, however many instances have been constructed.
            get { return 36; }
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
