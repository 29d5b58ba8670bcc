/*
 * Carries a box-delivery notification: the album id, the box tier id and the BoxSource it came
 * from. All three are fixed by the internal constructor and exposed through getters only. No value
 * is checked, so any int or enum value passed in is returned unchanged.
 */
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Integration.Mock
{
    internal class BoxDeliveryFayePush : IBoxDeliveryFayePush
    {
        private readonly int _albumId;
        private readonly int _tierId;
        private readonly BoxSource _boxSourceType;

        internal BoxDeliveryFayePush(int albumId, int tierId, BoxSource sourceType)
        {
            _albumId = albumId;
            _tierId = tierId;
            _boxSourceType = sourceType;
        }

        public int AlbumId {
            get { return _albumId; }
        }

        public int TierId
        {
            get { return _tierId; }
        }

        public BoxSource BoxSourceType
        {
            get { return _boxSourceType; }
        }
    }
}
