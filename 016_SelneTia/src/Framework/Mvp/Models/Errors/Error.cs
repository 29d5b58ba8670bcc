/*
 * An error message whose fields are fixed at construction. A callback can be attached only by
 * producing a copy, so the shared static instances never gain callbacks. WithCallBack copies
 * through the virtual Clone, so a subclass that overrides Clone keeps its type in the copy.
 * IsEqual compares the five data fields and ignores the callback; ErrorModel relies on it to spot
 * duplicates in its queue.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Errors
{
    public class Error
    {
        /// <summary>
        /// In ErrorModel's queue, a higher number ranks earlier; these three constants are preset
        /// points on that scale.
        /// </summary>
        public const int PriorityLow = 0;
        public const int PriorityDefault = 500;
        public const int PriorityHigh = 1000;
        
        public readonly string Title;
        public readonly string Description;
        public readonly bool IsDismissable;
        public readonly string Group;
        public readonly int Priority;

        /// <summary>
        /// A multicast delegate, so += lets a copy carry several callbacks at once.
        /// </summary>
        private Action _callBack;

        public Error(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = PriorityDefault)
        {
            Description = description;
            Title = title;
            IsDismissable = isDismissable;
            Group = group;
            Priority = priority;
        }

        public Action CallBack
        {
            get
            {
                return _callBack;
            }
        }

        /// <summary>
        /// When keepExistingCalbacks is true, the copy first receives this error's callbacks and
        /// then callBack. When it is false, the copy holds only callBack. This instance is left
        /// unchanged either way, and combining with a null callBack leaves the delegate as it was.
        /// </summary>
        public Error WithCallBack(Action callBack, bool keepExistingCalbacks = false)
        {
            Error copy = keepExistingCalbacks ? CloneWithCallbacks() : Clone();
            copy._callBack += callBack;
            return copy;
        }

        public virtual Error Clone()
        {
            return new Error(Description, Title, IsDismissable, Group, Priority);
        }

        private Error CloneWithCallbacks()
        {
            Error copy = Clone();
            copy._callBack += _callBack;
            return copy;
        }

        /// <summary>
        /// This does not override Equals, so dictionaries and == still compare errors by reference.
        /// </summary>
        public bool IsEqual(object obj)
        {
            Error source = obj as Error;
            return source != null &&
                source.Title == Title &&
                source.Description == Description &&
                source.IsDismissable == IsDismissable &&
                source.Group == Group &&
                source.Priority == Priority;
        }

        public static readonly Error ApplicationStart = new Error("ERROR_APPLICATION_STARTUP_FAILED");
        public static readonly Error ApplicationStartConnectionError = new Error("ERROR_APPLICATION_STARTUP_CONNECTION_FAILED");
        public static readonly Error InvalidBonus = new Error("ERROR_BONUS_INVALID");
        public static readonly Error FacebookMerge = new Error("ERROR_FACEBOOK_MERGE");
        public static readonly Error FacebookLogin = new Error("ERROR_FACEBOOK_LOGIN");
        public static readonly Error FacebookLogout = new Error("ERROR_FACEBOOK_LOGOUT");
        public static readonly Error FacebookPasswordChanged = new Error("ERROR_FACEBOOK_PASSWORD_CHANGED");
        public static readonly Error FacebookAppDeauthorized = new Error("ERROR_FACEBOOK_APP_DEAUTHORIZED");
        public static readonly Error PersistentStore = new Error("ERROR_PERSISTENT_STORE");
        /// <summary>
        /// The only shown instance with its own title key and low priority, so it ranks behind
        /// default-priority errors in the queue.
        /// </summary>
        public static readonly Error ApplicationRestart = new Error("ERROR_APPLICATION_RESTART", "ERROR_APPLICATION_TITLE", true, null, PriorityLow);
        public static readonly Error UnableToAwardCoins = new Error("ERROR_CRM_COINS");
        public static readonly Error UnableToAwardLoyaltyPoints = new Error("ERROR_CRM_LOYALTY_POINTS");
        public static readonly Error UnableToSubmitDetails = new Error("ERROR_CRM_DETAILS_NOT_SENT");
        public static readonly Error GenericError = new Error("ERROR_GENERIC");
    }
}
