namespace SelneTia.CyleBex.Core.Breadcrumb
{
    using System.Collections.Generic;
    using Types;

    public enum BreadcrumbChannel
    {
        TechFunnel,
        None,
    }

    public enum BreadcrumbEvent
    {
        Success,
        Failure,

        /// <summary>
        /// Start of a block
        /// </summary>
        Beginning,

        /// <summary>
        /// Represents an insignificant/neutral breadcrumb
        /// </summary>
        Other
    }

    public interface IBreadcrumbLogger
    {
        /// <summary>
        ///  targets so that the format of targets is decoupled
        /// </summary>
        IList<IBreadcrumbTarget> Targets { get; }

        /// <summary>
        ///  Should this instance do anything? This could be turned off on app launch if descrepancies arise           
        /// </summary>
        bool IsEnabled { get; set; }

        void AddTarget(IBreadcrumbTarget target);

        void RemoveTarget(IBreadcrumbTarget target);

        /// <summary>
        /// Can be called by anything at any time to log a breadcrumb.
        /// It is up to FlushTargets() and IBreadcrumbTarget with regards to how the message is sent, for example: when it is sent, where it is sent, etc...
        /// </summary>
        void Log(
            BreadcrumbChannel channel,
            object source,
            BreadcrumbEvent evt,
            string message,
            IDictionary<string, object> messageParameters = null);

        /// <summary>
        /// Can be called by anything at any time to log a breadcrumb.
        /// It is up to FlushTargets() and IBreadcrumbTarget with regards to how the message is sent, for example: when it is sent, where it is sent, etc...
        /// </summary>
        void Log(BreadcrumbChannel channel, object source, string message, IDictionary<string, object> messageParameters = null);

        /// <summary>
        /// Will flush all messages currently in the queue to their respective targets
        /// </summary>
        void Flush();
    }

    public static class BreadcrumbChannelExtensions
    {
        /// <summary>
        /// Indexed by the enum's integer value, so its order must match BreadcrumbChannel. Adding a
        /// channel without an entry throws here.
        /// </summary>
        private static readonly string[] EventMap = new[] { "TechFunnel", "None" };

        public static string AsString(this BreadcrumbChannel channel)
        {
            return EventMap[(int)channel];
        }
    }

    /// <summary>
    /// Provides a mechanism for developers to log breadcrumbs to a target (e.g a file, server, database, etc...).
    /// When calling Log() the target will be provided 3 pieces of essential information: 
    ///     the message, the timestamp, and the channel.
    ///
    /// The message can be anything that can be converted to a string that details what this breadcrumb is for
    /// The timestamp will always be provided in the form of the number of ticks since January 1, 0001  (DateTime Ticks)
    /// The channel is defined an an enum in this file (i.e BreadcrumbChannel).
    /// 
    /// If no targets are added to this logger, nothing will be logged.  It is up to the developer to provide a target.
    /// 
    /// </summary>
    public class BreadcrumbLogger : IBreadcrumbLogger
    {
        private readonly ITime _time;

        public IList<IBreadcrumbTarget> Targets { get; private set; }

        public bool IsEnabled { get; set; } = true;

        public BreadcrumbLogger(ITime time)
        {
            _time = time;
            Targets = new List<IBreadcrumbTarget>();
        }

        /// <summary>
        /// Without a clock, a fresh Time synced to the system clock is used.
        /// </summary>
        public BreadcrumbLogger()
            : this(new Time())
        {
        }

        public void AddTarget(IBreadcrumbTarget target)
        {
            if (target == null)
                throw new System.ArgumentNullException(nameof(target));

            Targets.Add(target);
        }

        public void RemoveTarget(IBreadcrumbTarget target)
        {
            if (target == null)
                throw new System.ArgumentNullException(nameof(target));

            Targets.Remove(target);
        }

        public void Log(
            BreadcrumbChannel channel, 
            object source, 
            BreadcrumbEvent evt, 
            string message,
            IDictionary<string, object> messageParameters = null
            )
        {
            // Disabling turns every Log into a no-op, though targets stay attached.
            if (!IsEnabled) return;

            // The None channel is never delivered to targets.
            if (Targets.Count == 0 || channel == BreadcrumbChannel.None) 
                return;

            // One timestamp is taken from the synced clock, so every target receives the same
            // value for this entry.
            var timeStamp = _time.Now.Ticks;

            if (source != null)
            {
                // The source prefix goes into the message text, and the raw source is still passed
                // to the targets.
                message = $"[{source}] {message}";
            }

            // Targets are called in order on the caller's thread. An exception from one target
            // stops delivery to the ones after it.
            foreach (var target in Targets)
            {
                target.Log(message, channel, evt, source, timeStamp, messageParameters);
            }
        }

        public void Log(BreadcrumbChannel channel, object source, string message, IDictionary<string, object> messageParameters = null)
        {
            Log(channel, source, BreadcrumbEvent.Other, message, messageParameters);
        }

        public void Flush()
        {
            foreach (var target in Targets)
            {
                target.Flush();
            }
        }
    }
}
