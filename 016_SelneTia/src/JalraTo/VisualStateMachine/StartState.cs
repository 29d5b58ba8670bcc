/*
 * Dispatches ToInitialLoader one frame after Start, as the yield defers the dispatch past the
 * first frame.
 */
namespace SelneTia.JalraTo.VisualStateMachine
{
    using System.Collections;
    using Mvp.Presenters;
    using UnityEngine;

    public class StartState : PresenterBehaviour
    {
        IEnumerator Start()
        {
            yield return null;
            Dispatch(StateMachineEvents.Triggers.ToInitialLoader);
        }
    }
}
