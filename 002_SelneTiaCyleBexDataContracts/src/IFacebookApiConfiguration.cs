/*
 * Facebook API settings: friends per page, the API version string, and a mutable collection of
 * permissions to request.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IFacebookApiConfiguration
    {
        int FriendsPerPage { get; }

        string FbApiVersion { get; }

        ICollection<string> PermissionsToRequest { get; }
    }
}
