/*
 * Holds the result of a Facebook call: a success flag, message, domain, integer code, a UserInfo
 * dictionary and a post id.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    public interface IFacebookResponse
    {
        bool IsSuccess { get; }
        string Message { get; }
        string Domain { get; }
        int Code { get; }
        Dictionary<string, object> UserInfo { get; }
        string PostId { get; }
    }
}
