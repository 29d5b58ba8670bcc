/*
 * Feedback form settings, holding only the list of categories.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IFeedbackFormConfig
    {
        IEnumerable<IFeedbackCategory> Categories { get; }
    }
}
