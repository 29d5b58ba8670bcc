using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.OS
{
    public class ApplicationInfoUtilsFactory : IApplicationInfoUtilsFactory
    {
        public IApplicationInfoUtils Create()
        {
            #if(UNITY_IPHONE)
				return new ApplicationInfoUtilsIos(); 
            #elif(UNITY_ANDROID)
            return new ApplicationInfoUtilsAndroid();
            #else
				return new ApplicationInfoUtilsUnityEditor();
            #endif
        }
    }
}
