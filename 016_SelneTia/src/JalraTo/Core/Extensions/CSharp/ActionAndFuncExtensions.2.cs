using System;

namespace SelneTia.JalraTo.Core.Extensions.CSharp
{
    public static class ActionAndFuncExtensions
    {
        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static void Call(this Action action)
        {
            // Invoking action if it is not null
            if (action != null)
                action();
        }

        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static void Call<T>(this Action<T> action, T args)
        {
            // Invoking action if it is not null
            if (action != null)
                action(args);
        }
        
        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static void Call<T1, T2>(this Action<T1, T2> action, T1 args1, T2 args2)
        {
            // Invoking action if it is not null
            if (action != null)
                action(args1, args2);
        }

        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static T Call<T>(this Func<T> action)
        {
            // Check if method to access is valid
            if (action != null)
                return action();

            // A null Func returns default(T), so callers cannot tell that from a real default
            // result.
            return default(T);
        }

        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static TResult Call<T, TResult>(this Func<T, TResult> action, T args)
        {
            // Invoking action if it is not null
            if (action != null)
                return action(args);
            
            // Default value
            return default(TResult);
        }
        
        /// <summary>
        /// Run action if he is not null
        /// </summary>
        public static TResult Call<T1, T2, TResult>(this Func<T1, T2, TResult> action, T1 args1, T2 args2)
        {
            // Invoking action if it is not null
            if (action != null)
                return action(args1, args2);
            
            // Default value
            return default(TResult);
        }
    }
}
