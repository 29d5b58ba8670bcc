namespace SelneTia.CyleBex.Core.Breadcrumb
{
    using System.Collections.Generic;

    /// <summary>
    /// The communication mechanism between a BreadcrumbLogger and its targets.
    /// This interface defines a backend-independent way of tracking "breadcrumb" log messages.
    /// These messages do not participate in the clientside logging system; instead, they're used 
    /// to infer a coarse history of an unknown problem easily, in a format that can be sent in bulk to a server
    /// or kept entirely locally, and then sent all at once when an exception or error is thrown somewhere later.
    /// </summary>
    public interface IBreadcrumbTarget
    {
        /// <summary>
        /// Adds a breadcrumb entry to this target instance.
        /// </summary>
        /// <param name="message">The message attached to this breadcrumb entry: something like, "Visited Settings page" or "Clicked Search button", etc.</param>
        /// <param name="channel">An identifier for which "category" this breadcrumb is present in; up to each backend to interpret what to do based on this.</param>
        /// <param name="timestamp">Number of ticks since January 1, 0001 (DateTime Ticks).</param>
        void Log(string message, BreadcrumbChannel channel, BreadcrumbEvent evt, object source = null, long timestamp = 0, IDictionary<string, object> messageParameters = null);

        /// <summary>
        /// Causes all stored or cached breadcrumbs to be sent or saved, as appropriate for the specific backend.
        /// </summary>
        void Flush();
    }
}
