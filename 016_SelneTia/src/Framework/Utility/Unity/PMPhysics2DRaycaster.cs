/*
 * A 2D physics raycaster whose sort priority is the inspector-set PriorityOrder, which defaults to
 * int.MaxValue.
 */
using UnityEngine.EventSystems;

namespace SelneTia.Framework.Utility.Unity
{
public class PMPhysics2DRaycaster : Physics2DRaycaster
{
  public int PriorityOrder = int.MaxValue;

  public override int sortOrderPriority
  {
    get
    {
      return PriorityOrder;
    }
  }
}
}
