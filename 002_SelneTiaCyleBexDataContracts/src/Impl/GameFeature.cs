/*
 * Reads four optional text fields of a game feature, each only when its key is present, so a
 * missing key leaves its property null.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using CodeTitans.JSon;

	internal class GameFeature : IGameFeature, IJSonReadable {

		public string Description {
			get;
			private set;
		}

		public string IconName {
			get;
			private set;
		}

		public string Title {
			get;
			private set;
		}
		
		public string LocalisedDescription {
			get;
			private set;
		}

		public void Read(IJSonObject input) {
			if (input.Contains("icon_name")) {
				IconName = input["icon_name"].StringValue;
			}

			// The description comes from the key desc, while the localised one uses
			// localised_desc.
			if (input.Contains("desc")) {
				Description = input["desc"].StringValue;
			}

			if (input.Contains("title")) {
				Title = input["title"].StringValue;
			}

			if (input.Contains("localised_desc")) {
				LocalisedDescription = input["localised_desc"].StringValue;
			}
		}
	}
}
