/*
 * Converts between the Permission enum and Android permission strings built from one shared
 * prefix; both directions fall back to external-storage read for anything not listed.
 */
namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
	internal class PermissionFactory
	{
		private const string BasePermission = "android.permission.";
		
		public static string GetPermission(Permission permission)
		{
			switch (permission)
			{
				case Permission.ReadExternalStorage:
					return BasePermission + "READ_EXTERNAL_STORAGE";
				case Permission.WriteExternalStorage:
					return BasePermission + "WRITE_EXTERNAL_STORAGE";
				case Permission.ReadPhoneState:
					return BasePermission + "READ_PHONE_STATE";
			}
			return BasePermission + "READ_EXTERNAL_STORAGE";
		}
		
		public static Permission Parse(string permission)
		{
			// The prefix is cut off by length without being checked, so
			// "android.permission.READ_PHONE_STATE" gives ReadPhoneState, and a string shorter
			// than the prefix makes Substring throw.
			switch (permission.Substring(BasePermission.Length))
			{
				case "READ_EXTERNAL_STORAGE":
					return Permission.ReadExternalStorage;
				case "WRITE_EXTERNAL_STORAGE":
					return Permission.WriteExternalStorage;
				case "READ_PHONE_STATE":
					return Permission.ReadPhoneState;
			}
			return Permission.ReadExternalStorage;
		}
	}
}
