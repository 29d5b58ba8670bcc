/*
 * Declares SDK enums for bar, action sheet and activity indicator styles, log levels, sort field
 * and order, and rate-app actions.
 */
namespace ZendeskSDK
{
    public enum UIBARSTYLE
    {
        UIBARSTYLEDEFAULT = 0,
        UIBARSTYLEBLACK = 1,
    }

    public enum UIACTIONSHEETSTYLE
    {
        UIACTIONSHEETSTYLEAUTOMATIC = -1,
        UIACTIONSHEETSTYLEDEFAULT = 0,
        UIACTIONSHEETSTYLEBLACKTRANSLUCENT = 1,
        UIACTIONSHEETSTYLEBLACKOPAQUE = 2,
    }

    public enum UIACTIVITYINDICATORVIEWSTYLE
    {
        UIACTIVITYINDICATORVIEWSTYLEWHITELARGE = 0,
        UIACTIVITYINDICATORVIEWSTYLEWHITE = 1,
        UIACTIVITYINDICATORVIEWSTYLEGRAY = 2,
    }

    // Create a globally accessible enum for log levels in C#
    public enum LogLevel
    {
        /// <summary>
        /// With no explicit values, these run from Error at 0 up to Verbose at 4.
        /// </summary>
        Error,
        Warn,
        Info,
        Debug,
        Verbose
    }

    public enum SortBy
    {
        Position,
        Title,
        CreatedAt,
        UpdatedAt
    }

    public enum SortOrder
    {
        Ascending,
        Descending
    }

    public enum ZDKRMAAction
    {
        /// <summary>
        /// Numbering starts at 1, so default(ZDKRMAAction), which is zero, names no member.
        /// </summary>
        ZDKRMARateApp = 1,
        ZDKRMASendFeedback = 2,
        ZDKRMADontAskAgain = 3,
        ZDKRMAUndisplayed = 4,
    }
}
