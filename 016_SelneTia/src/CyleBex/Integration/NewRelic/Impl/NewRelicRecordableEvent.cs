/*
 * Keeps an event name and payload so the event can be sent to an agent later. Each Record call
 * sends the same payload object again.
 */
namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
	using System.Collections.Generic;

	internal class NewRelicRecordableEvent
	{
		private readonly string _name;
		private readonly Dictionary<string, object> _payload;

		public NewRelicRecordableEvent(string name, Dictionary<string, object> payload)
		{
			_name = name;
			_payload = payload;
		}

		public void Record(INewRelicAgent agent)
		{
			agent.RecordEvent(_name, _payload);
		}
	}
}
