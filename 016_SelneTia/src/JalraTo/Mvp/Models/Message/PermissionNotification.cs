/*
 * Defines permission notices as Error instances, with two shared presets keyed by description.
 * Every instance passes an empty string, true, null and 500 to the base.
 */
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Message {
	public class PermissionNotification : Error {
		public static readonly PermissionNotification PermissionsRequired = new PermissionNotification("PERMISSIONS_REQUIRED");
		public static readonly PermissionNotification RedirectingToSettings = new PermissionNotification("PERMISSIONS_REDIRECTING_TO_SETTINGS");
		
		public PermissionNotification(string description) : base(description, string.Empty, true, null, 500) {}
		/// <summary>
		/// Clone rebuilds from Description alone.
		/// </summary>
		public override Error Clone() {
			return new PermissionNotification(Description);
		}
	}
}
