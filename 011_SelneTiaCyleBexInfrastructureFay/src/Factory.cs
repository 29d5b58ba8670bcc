/*
 * Builds the Faye client behind IFayeClient for a given server URL.
 */
using SelneTia.CyleBex.Infrastructure.Faye.Impl;

namespace SelneTia.CyleBex.Infrastructure.Faye
{
	public class Factory
	{
		public static IFayeClient Create( string url )
		{
			return new FayeClient( url );
		}
	}
}
