// Stand-in for UnityEngine.SystemInfo (Unity engine): what the machine the Player runs on tells of itself.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceModel
        {
            get { return RuntimeInformation.OSArchitecture.ToString(); }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        // A desktop graphics card takes the uncompressed formats, not the mobile ETC ones.
        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return format != TextureFormat.ETC_RGB4 && format != TextureFormat.ETC2_RGBA8;
        }

        // Stable for the machine and user, as Unity's desktop identifier is.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
