/*
 * Reads xp and level with no presence checks. Player calls it on its own object only when both
 * keys exist, or on a nested experience object.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class PlayerExperience : IPlayerExperience, IJSonReadable {
        #region Implementation of IPlayerExperience

        public long Xp { get; private set; }
        public int Level { get; private set; }

        #endregion
        public void Read(IJSonObject input) {
            Xp = input["xp"].Int64Value;
            Level = input["level"].Int32Value;
        }
    }
}
