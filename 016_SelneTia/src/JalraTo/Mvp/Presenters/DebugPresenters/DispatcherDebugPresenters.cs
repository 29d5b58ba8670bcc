/*
 * Debug buttons that fire a state machine trigger when clicked. Awake wires the first Button on
 * this object or its children to Dispatch, which sends the configured trigger with no payload. The
 * Int and Object subclasses override Dispatch to send their Payload field instead.
 */
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Presenters.DebugPresenters
{
    public class DispatcherDebugPresenter : PresenterBehaviour
    {
        public StateMachineEvents.Triggers trigger;
        protected virtual void Awake()
        {
            // A Button must exist on this object or one of its children; otherwise button is null
            // here.
            Button button = this.GetComponentInChildren<Button>();
			button.onClick.AddListener(Dispatch);
        }

		public virtual void Dispatch()
		{
			Dispatch(trigger, null);
		}
    }

    public class IntDispatcherDebugPresenter : DispatcherDebugPresenter
    {

		public int Payload;


        protected override void Awake()
        {
			base.Awake();
        }


		public override void Dispatch()
		{
			Dispatch(trigger, Payload);
		}

	}

    public class ObjectDispatcherDebugPresenter : DispatcherDebugPresenter
    {

		public object Payload;


        protected override void Awake()
        {
			base.Awake();
        }


		public override void Dispatch()
		{
			Dispatch(trigger, Payload);
		}

	}
}
