/*
 * Result of collecting a progression meter. Base error fields are read first, then the same
 * top-level object is also parsed as a Player.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class ProgressionMeterCollectedData : ErrorableData, IProgressionMeterCollectedData {
        public IPlayer User {get; private set; }

        public override void Read(IJSonObject input) {
            base.Read(input);

            User = Json.ToObject<Player>(input);
        }
    }
}
