using UnityEngine;

namespace SelneTia.Framework.Mvp.Environment
{
    public class EnvironmentFlags : IEnvironmentFlags
    {
        public bool UNITY_EDITOR
        {
            get {
                #if UNITY_EDITOR
                    return true;
                #else
                    return false;
                #endif
            }
        }

        public bool UNITY_ANDROID
        {
            get {
                #if UNITY_ANDROID || UNITY_IOS
                    return true;
                #else
                    return false;
                #endif
            }
        }
    }
}
