/*
 * Internal enum of web view service states.
 */
namespace SelneTia.CyleBex.Integration.WebView.Impl
{
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Core.Types;
    using SelneTia.CyleBex.Integration.Analytics;
    using SelneTia.CyleBex.Integration.Session;
    using SelneTia.CyleBex.Integration.User;
    using SelneTia.CyleBex.DataContracts.Impl;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Infrastructure.NewRelic;

    /// <summary>
    /// The members have no explicit values, so they get 0 to 4 in declaration order; Idle is first,
    /// making it the default value.
    /// </summary>
    internal enum WebViewServiceState
    {
        Idle,
        Loading,
        ErrorOccurred,
        Loaded,
        Showing
    }
}
