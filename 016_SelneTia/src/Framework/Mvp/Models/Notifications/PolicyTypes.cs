/*
 * Policy type values: three unique variants and three queued variants.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public enum PolicyTypes
    {
        Unique,
        Unique1,
        Unique2,
        Queued,
        Queued1,
        Queued2
    }
}
