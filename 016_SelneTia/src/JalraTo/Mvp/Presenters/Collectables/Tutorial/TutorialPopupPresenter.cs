 /*
  * Holds the tutorial payload handed in when its state initializes and exposes it, with its text
  * key and entrance side, for the view to bind. Closing records the payload's tutorial type as
  * seen on the collectables model before dispatching the state machine's Back, so the seen mark is
  * set as the popup leaves.
  */
 using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Tutorial
{
    public class TutorialPopupPresenter : PresenterBehaviour , IInitializeStateHandler<ITutorialPayload>
    {
        private readonly MutableBindableProperty<ITutorialPayload> _tutorialPayload = new MutableBindableProperty<ITutorialPayload>();

        public BindableProperty<ITutorialPayload> TutorialPayload { get { return _tutorialPayload; } }

        /// <summary>
        /// Read from the stored payload on each access, so it is meaningful only after
        /// OnInitializeState has run.
        /// </summary>
        public TranslationKeys TextKey { get { return _tutorialPayload.Value.TextKey; } }

        public bool IsCashmanEnterLeft { get { return _tutorialPayload.Value.IsEntranceLeft; } }

        private ICashmanCollectablesModel CollectablesModel { get { return Locator.Get<ICashmanCollectablesModel>(); } }

        public void OnInitializeState(ITutorialPayload payload)
        {
            _tutorialPayload.Value = payload;
        }

        public void Close()
        {
            CollectablesModel.RegisterTutorialSeen(_tutorialPayload.Value.TutorialType);
            Dispatcher.Back<StateMachineEvents.Triggers>();
        }

        public void ReportViewLoadFailed()
        {
            ThrowError(CollectablesErrorModel.GenericCollectablesError, true);
        }
    }
}
