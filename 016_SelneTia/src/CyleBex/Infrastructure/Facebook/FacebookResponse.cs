namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    using System.Collections.Generic;

    /// <summary>
    /// Facebook response model
    /// </summary>
    public class FacebookResponse : IFacebookResponse
    {
        /// <summary>
        /// Facebook response constructor
        /// </summary>
        public FacebookResponse()
        {
            // Success with no post id: PostId, Message, Domain and UserInfo stay null, and Code
            // stays 0.
            IsSuccess = true;
        }

        /// <summary>
        /// Facebook response constructor
        /// </summary>
        /// <param name="postId">Post ID</param>
        public FacebookResponse(string postId)
        {
            // Success carrying the id of the created post. Error fields stay null, and Code stays
            // 0.
            IsSuccess = true;
            PostId = postId;
        }

        /// <summary>
        /// Facebook response constructor
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="domain">Domain</param>
        /// <param name="code">Code</param>
        /// <param name="userInfo">User info</param>
        public FacebookResponse(string message, string domain, int code, Dictionary<string, object> userInfo)
        {
            // Only this constructor marks failure. PostId stays null, and userInfo is stored as
            // the same dictionary passed in.
            IsSuccess = false;

            Message = message;
            Domain = domain;
            Code = code;
            UserInfo = userInfo;
        }

        /// <summary>
        /// Gets a value indicating whether response is success
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Gets response message
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets response domain
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        /// Gets response code
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// Gets response user info
        /// </summary>
        public Dictionary<string, object> UserInfo { get; private set; }

        /// <summary>
        /// Gets response post ID
        /// </summary>
        public string PostId { get; private set; }
    }
}
