/*
 * Model for queueing actions, either plainly or keyed by an id through AddActionUnique, and for
 * holding them back with disabled flags, suppressed priorities or a filter; it also keeps track of
 * registered screen presenters.
 */
using SelneTia.JalraTo.Actions;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public interface IActionsModel : IModel
    {
        void AddActionUnique(IAction action, string id);

        void AddAction(IAction action);


        void PurgeQueue();


        void SetDisabledFlag(ActionsQueueDisabledFlag flag);

        /// <summary>
        /// The params array lets one call clear several flags.
        /// </summary>
        void ClearDisabledFlags(params ActionsQueueDisabledFlag[] flags);

        void ClearDisabledFlag(ActionsQueueDisabledFlag flag);

        void SuppressPriority(int priority);

        void UnsuppressPriority(int priority);

        void SetFilter(IPriorityQueueFilter filter);

        void ClearFilter();

        void RegisterScreenPresenter(IBaseScreenPresenter baseScreenPresenter);

        void UnregisterScreenPresenter(IBaseScreenPresenter baseScreenPresenter);
    }
}
