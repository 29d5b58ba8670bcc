/*
 * Physics2DRaycaster whose event-system sort priority comes from the editable PriorityOrder field,
 * which defaults to int.MaxValue.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class PMPhysics2DRaycaster : Physics2DRaycaster
    {
        public int PriorityOrder = int.MaxValue;

        public override int sortOrderPriority
        {
            get { return PriorityOrder; }
        }
    }
}
