/*
 * Reads one flag from a JSON object; when "displayad_ad_enabled" is missing, AdEnabled stays
 * false.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	public class DisplayAd : IDisplayAd, IJSonReadable
	{
		public bool AdEnabled { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains("displayad_ad_enabled"))
			{
				AdEnabled = input["displayad_ad_enabled"].BooleanValue;
			}
		}
	}
}
