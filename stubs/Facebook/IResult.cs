// Stands in for the Facebook Unity SDK (Facebook.Unity): the result of an SDK call.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Null unless the log-in gave a session.
        /// </summary>
        AccessToken AccessToken { get; }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();
}
