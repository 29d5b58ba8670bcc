/*
 * Model with two bindable flags, one for a coin-design A/B test and one for an event-logger test.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.CashmanAbTest
{
    public interface ICashmanAbTestModel : IModel
    {
        BindableProperty<bool> IsAbTestCoinDesign { get; }
        BindableProperty<bool> IsAbTestEventLogger { get; }
    }
}
