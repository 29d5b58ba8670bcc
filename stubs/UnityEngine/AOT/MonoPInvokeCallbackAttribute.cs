// Stand-in for AOT.MonoPInvokeCallbackAttribute (the Mono runtime shipped with Unity): marks a static method that native code calls back.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
