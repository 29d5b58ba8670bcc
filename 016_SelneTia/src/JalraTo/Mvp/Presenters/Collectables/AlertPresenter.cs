/*
 * Base for alert badges that publish the subclass's ShouldShow value into ShowAlert. On Awake, the
 * subclass hook subscribes before the first Publish call, so the badge starts with the current
 * value and later events refresh it. OnDestroy unsubscribes through the matching hook.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Collectables 
{
    public abstract class AlertPresenter : PresenterBehaviour, IAlertPresenter
    {
        private readonly MutableBindableProperty<bool> _showAlert = new MutableBindableProperty<bool>();

        protected abstract bool ShouldShow { get; }
        
        public BindableProperty<bool> ShowAlert { get { return _showAlert; } }

        protected virtual void Publish()
        {
            _showAlert.Value = ShouldShow;
        }

        private void Awake()
        {
            LifeCycleSubscribe();
            Publish();
        }

        private void OnDestroy()
        {
            LifeCycleUnsubscribe();
        }

        protected abstract void LifeCycleSubscribe();
        
        protected abstract void LifeCycleUnsubscribe();
    }
}
