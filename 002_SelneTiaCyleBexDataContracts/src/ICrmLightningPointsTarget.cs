/*
 * A CRM target granting an int points amount, with an award-on string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmLightningPointsTarget : ICrmTarget
    {
        int Points { get; }
        string AwardOn { get; }
    }
}
