/*
 * Reads URLs, channel names and an enabled flag from one JSON object; every key but club_channel
 * is read without a presence check.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using CodeTitans.JSon;

	internal class FayeConfiguration : IFayeConfiguration, IJSonReadable {
		public string Url {
			get;
			private set;
		}

		public string SecureUrl {
			get;
			private set;
		}

		public string Channel {
			get;
			private set;
		}

		public string ClientChannel {
			get;
			private set;
		}

		public string ClubChannel {
			get;
			private set;
		}

		public bool Enabled {
			get;
			private set;
		}

		public void Read(IJSonObject input) {
			Url = input["url"].StringValue;
			// This key is camelCase, unlike the snake_case keys around it.
			SecureUrl = input["secureUrl"].StringValue;
			Channel = input["channel"].StringValue;
			ClientChannel = input["client_channel"].StringValue;
			Enabled = input["enabled"].BooleanValue;

			// Without club_channel, ClubChannel stays null.
			if (input.Contains("club_channel")) {
				ClubChannel = input["club_channel"].StringValue;
			}
		}
	}
}
