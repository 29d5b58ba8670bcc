/*
 * Adapts the data router component to the IDataRouter interface by passing subscribe and
 * unsubscribe calls straight through, so models depend on the interface and not the component.
 */
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.Framework.Utilities.DataRouting
{
    public class DataRouterWrapper : IDataRouter
    {
        
        private readonly DataRouterComponent _dataRouter;

        public DataRouterWrapper(DataRouterComponent dataRouter)
        {
            _dataRouter = dataRouter;
        }


        public void Subscribe<TType>(System.Action<TType> action)
        {
            _dataRouter.Subscribe(action);
        }

        public void Unsubscribe<TType>(System.Action<TType> action)
        {
            _dataRouter.Unsubscribe(action);
        }
    }
}
