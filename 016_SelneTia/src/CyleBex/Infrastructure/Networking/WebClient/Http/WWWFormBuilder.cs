/*
 * Wraps one UnityEngine WWWForm in a fluent builder. Each Add call forwards to the form and
 * returns the builder. Build returns that same form, so Add calls made after Build still change
 * it.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
	using UnityEngine;

	internal sealed class WWWFormBuilder : IWWWFormBuilder
	{
		private readonly WWWForm _form;

		public WWWFormBuilder()
		{
			_form = new WWWForm();
		}

		public IWWWFormBuilder AddField(string key, string name)
		{
			_form.AddField(key, name);
			return this;
		}

		public IWWWFormBuilder AddBinaryData(string key, byte[] data)
		{
			_form.AddBinaryData(key, data);
			return this;
		}

		public WWWForm Build()
		{
			return _form;
		}
	}
}
