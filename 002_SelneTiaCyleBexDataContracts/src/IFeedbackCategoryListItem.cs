/*
 * One feedback list item, holding just a string value.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFeedbackCategoryListItem
    {
        string Value { get; }
    }
}
