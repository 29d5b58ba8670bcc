/*
 * A feedback category with a name, a type string and a list of item values.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IFeedbackCategory
    {
        string Category { get; }

        string Type { get; }

        IEnumerable<IFeedbackCategoryListItem> List { get; }
    }
}
