/*
 * Holds which jackpot display type to show once the jackpot-win state starts. The state's payload
 * sets a bindable property, and views bind to the read-only JackpotDisplayType to react when it
 * changes.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.CashmanRewards.Presenters.Jackpots
{
    public class JackpotWinLoaderPresenter : PresenterBehaviour, IInitializeStateHandler<JackpotWinPayload>
    {
        private readonly MutableBindableProperty<JackpotDisplayType> _jackpotDisplayType = new MutableBindableProperty<JackpotDisplayType>();

        public BindableProperty<JackpotDisplayType> JackpotDisplayType
        {
            get { return _jackpotDisplayType; }
        }

        public void OnInitializeState(JackpotWinPayload payload)
        {
            // Setting Value on the mutable property is what notifies bound views.
            _jackpotDisplayType.Value = payload.JackpotDisplayType;
        }
    }
}
