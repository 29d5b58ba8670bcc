// Stands in for UnityEngine.EventSystems BaseRaycaster and Physics2DRaycaster: there is no physics world, so they only keep their sort priority.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }
    }

    public class Physics2DRaycaster : BaseRaycaster
    {
    }
}
