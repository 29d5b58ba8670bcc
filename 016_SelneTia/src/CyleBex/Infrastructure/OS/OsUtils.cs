/*
 * Calls a static method on a named Java class through Unity's Android bridge and returns the
 * result as TType.
 */
using UnityEngine;
 
namespace SelneTia.CyleBex.Infrastructure.OS
{
    public static class OsUtils
    {
        #region Internal Methods
        internal static TType JavaCall< TType > (string className, string functionName, params object[] args)
        {
            // The using block releases the Java class handle as soon as the call returns.
            using (var cls = new AndroidJavaClass(className))
            {
                return cls.CallStatic< TType >(functionName, args);
            }
        }
        #endregion
    }
}
