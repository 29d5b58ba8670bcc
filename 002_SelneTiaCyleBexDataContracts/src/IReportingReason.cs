/*
 * A reporting reason: a numeric id and its text.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IReportingReason
    {
        int Id { get; }

        string Reason { get; }
    }
}
