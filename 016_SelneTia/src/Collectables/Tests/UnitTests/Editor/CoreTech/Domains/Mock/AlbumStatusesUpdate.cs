/*
 * Wraps a sequence of user album statuses behind IAlbumStatusesUpdate; the sequence is stored as
 * passed and Statuses returns that same reference, so a null or later-changed sequence passes
 * straight through.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts.Collectables;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
    internal class AlbumStatusesUpdate : IAlbumStatusesUpdate
    {
        private readonly IEnumerable<IUserAlbumStatus> _statuses;
        
        public AlbumStatusesUpdate(IEnumerable<IUserAlbumStatus> status)
        {
            _statuses = status;
        }
        
        public IEnumerable<IUserAlbumStatus> Statuses { get { return _statuses; } }    
    }
}
