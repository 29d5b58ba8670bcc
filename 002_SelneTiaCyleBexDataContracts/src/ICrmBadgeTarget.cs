/*
 * A CRM target granting a badge, given by id and as an object, with an award-on string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmBadgeTarget : ICrmTarget
    {
        int BadgeId { get; }
        string AwardOn { get; }
        IBadge Badge { get; }
    }
}
