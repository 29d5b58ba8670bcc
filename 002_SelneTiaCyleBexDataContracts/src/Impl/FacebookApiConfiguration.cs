/*
 * Reads the friends page size, the API version string and the permission names listed under
 * permissions_to_request.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using System.Collections.Generic;
	using CodeTitans.JSon;

	internal class FacebookApiConfiguration : IFacebookApiConfiguration, IJSonReadable {
		/// <summary>
		/// PermissionsToRequest returns this list itself, not a copy; Read only appends to it, so
		/// entries from earlier Read calls remain.
		/// </summary>
		private readonly List<string> _permissionsToRequest = new List<string>();

		public int FriendsPerPage {
			get;
			private set;
		}

		public string FbApiVersion {
			get;
			private set;
		}

		public ICollection<string> PermissionsToRequest {
			get { return _permissionsToRequest; }
		}

		public void Read(IJSonObject input) {
			FriendsPerPage = input["friends_per_page"].Int32Value;
			FbApiVersion = input["fb_api_version"].StringValue;
			foreach (var permission in input["permissions_to_request"].ArrayItems) {
				_permissionsToRequest.Add(permission.StringValue);
			}
		}
	}
}
