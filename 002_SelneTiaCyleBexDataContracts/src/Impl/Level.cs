/*
 * Reads one level's number, xp, reward and whether to show a level-up pop-up. Each field is
 * optional; when its key is missing, it keeps its prior value, which is zero or false on a new
 * object.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Level : ILevel
    {
        private const string NumberKey = "number";
        private const string XpKey = "xp";
        private const string RewardKey = "reward";
        private const string LevelUpPopUpKey = "level_up_pop_up";

        public long Number { get; private set; }

        public long Xp { get; private set; }

        public long Reward { get; private set; }

        public bool ShouldShowLevelUpPopUp { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(NumberKey))
            {
                Number = input[NumberKey].Int64Value;
            }

            if (input.Contains(XpKey))
            {
                Xp = input[XpKey].Int64Value;
            }

            if(input.Contains(RewardKey))
            {
                Reward = input[RewardKey].Int64Value;
            }

            // The pop-up flag stays false unless the data holds an explicit true.
            if(input.Contains(LevelUpPopUpKey))
            {
                ShouldShowLevelUpPopUp = input[LevelUpPopUpKey].BooleanValue;
            }
        }
    }
}
