/*
 * Presenter exposing bindable collect success and prize value, plus a handler for the collect
 * button.
 */
namespace SelneTia.JalraTo.Presenters
{
    public interface ICoinRewardBonusPresenter
    {
        BindableProperty<bool> CollectSucessfull { get; }
        BindableProperty<long> PrizeValue { get; }

        void OnCollectButton();

    }
}
