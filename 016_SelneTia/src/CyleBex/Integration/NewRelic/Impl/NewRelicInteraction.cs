/*
 * Holds an interaction's id and name, plus a map of method info keyed by string that starts empty.
 */
namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
	using Infrastructure.NewRelic;

	using System.Collections.Generic;

	internal class NewRelicInteraction
	{
		public string Id { get; }
		public string Name { get; }
		/// <summary>
		/// The field is readonly, but callers can still change the dictionary's contents.
		/// </summary>
		public readonly IDictionary<string, NewRelicMethodInfo> Methods = new Dictionary<string, NewRelicMethodInfo>();
		
		public NewRelicInteraction(string id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
