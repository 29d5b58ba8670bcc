/*
 * Works out which device family the app runs on from Unity's runtime platform and device model,
 * caches the result in a static field, and turns it into a display name through a string array
 * indexed by the enum's value. It also offers a helper that calls a static method on an Android
 * Java class.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure
{
    internal class PlatformAssistant
    {
        /// <summary>
        /// The order must match the Platform enum values, because PlatformName indexes this array
        /// by the enum cast to int, so Android (3) gives "Android".
        /// </summary>
        public readonly static string[] PlatformNameList = new string[] { "Unknown", "iPad", "iPhone", "Android", "Amazon" };
        private static Platform _platformId = Platform.Unknown;

        public static string PlatformName
        {
            get { return PlatformNameList[(int)PlatformId]; }
        }

        public static Platform PlatformId
        {
            get
            {
                // Only a resolved value is cached; on a runtime that matches none of the branches
                // below, the field stays Unknown and the checks run again on every read.
                if (_platformId == Platform.Unknown)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (SystemInfo.deviceModel.Contains("Amazon"))
                            _platformId = Platform.Amazon;
                        else
                            _platformId = Platform.Android;
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (SystemInfo.deviceModel.Contains("iPad"))
                            _platformId = Platform.IPad;
                        else
                            _platformId = Platform.IPhone;
                    }
                    else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                        _platformId = Platform.Android;
                }

                return _platformId;
            }
        }

        #region Enums

        public enum Platform
        {
            Unknown = 0,
            IPad = 1,
            IPhone = 2,
            Android = 3,
            Amazon = 4,
            Invalid = 5
        }

        #endregion

        #region Platform Specific Methods

#pragma warning disable 414

        internal static TType JavaCall<TType>(string className, string functionName, params object[] args)
        {
            // The Java class handle is disposed as soon as the static call returns.
            using (var pluginClass = new AndroidJavaClass(className))
            {
                return pluginClass.CallStatic<TType>(functionName, args);
            }
        }

#pragma warning restore 414

        #endregion
    }
}
