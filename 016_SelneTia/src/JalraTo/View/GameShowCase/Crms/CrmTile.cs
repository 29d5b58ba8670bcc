/*
 * Holds a tile's size and its CRM configuration as plain mutable data, with no validation or
 * change notification, so it can be handed around through either interface.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.View.GameShowCase.Crms
{
    public class CrmTile : ITileConfiguration, ICrmTile
    {
        private TileSize _tileSize;
        private ICrmTileConfiguration _crm;
        public ICrmTileConfiguration Crm
        {
            get { return _crm; }
            set
            {
                _crm = value;
            }
        }
        public TileSize TileSize
        {
            get { return _tileSize; }
            set
            {
                _tileSize = value;
            }
        }
    }
}
