// Stands in for CodeTitans.Bayeux.BayeuxConnectionEventArgs of the CodeTitans Bayeux client library.
using System;
using System.Net;
using CodeTitans.JSon;

namespace CodeTitans.Bayeux
{
	/// <summary>
	/// Carries one Bayeux message (Message), the whole reply it came in (Response) and the HTTP
	/// status of that reply. A transport failure has status 0 and the error text as description.
	/// </summary>
	public class BayeuxConnectionEventArgs : EventArgs
	{
		public BayeuxConnectionEventArgs(HttpStatusCode statusCode, string statusDescription, IJSonObject response, IJSonObject message)
		{
			StatusCode = statusCode;
			StatusDescription = statusDescription;
			Response = response;
			Message = message;
		}

		public HttpStatusCode StatusCode { get; private set; }
		public string StatusDescription { get; private set; }
		public IJSonObject Response { get; private set; }
		public IJSonObject Message { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} : {1}", (int) StatusCode, StatusDescription);
		}
	}
}
