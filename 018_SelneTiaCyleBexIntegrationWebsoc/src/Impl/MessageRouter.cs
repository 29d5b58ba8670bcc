/*
 * Sorts each incoming websocket text by whether it parses as a JSON object. Parsed objects go to
 * the subscription watcher and then the control watcher, and text that fails to parse goes
 * unchanged to the ping watcher. The router keeps no state beyond the three watchers it is given.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Integration.Websocket.Impl.Watchers;

namespace SelneTia.CyleBex.Integration.Websocket.Impl
{
    internal class MessageRouter
    {
        private readonly ControlMessageWatcher _controlWatcher;
        private readonly PingWatcher _pingWatcher;
        private readonly SubscriptionWatcher _subscriptionWatcher;

        public MessageRouter(
            ControlMessageWatcher controlWatcher,
            PingWatcher pingWatcher,
            SubscriptionWatcher subscriptionWatcher)
        {
            _controlWatcher = controlWatcher;
            _pingWatcher = pingWatcher;
            _subscriptionWatcher = subscriptionWatcher;
        }

        public void OnMessage(string message)
        {
            // Both JSON watchers see every parsed object, and each one's own parser decides
            // whether the message concerns it.
            if (TryParseJson(message, out var json))
            {
                _subscriptionWatcher.OnMessage(json);
                _controlWatcher.OnMessage(json);
            }
            else
            {
                _pingWatcher.OnMessage(message);
            }
        }

        /// <summary>
        /// Any exception from the reader counts as non-JSON, so output is null whenever this
        /// returns false.
        /// </summary>
        private bool TryParseJson(string json, out IJSonObject output)
        {
            try
            {
                output = new JSonReader(json).ReadAsJSonObject();
                return true;
            }
            catch (Exception)
            {
                output = null;
                return false;
            }
        }
    }
}
