/*
 * In-and-out interpolation contract whose state setters and animations each return an
 * IInterpolationInfo. Animation delays default to zero.
 */
namespace SelneTia.JalraTo.UI
{
    public interface IAbstractGenericInOutInterpolatorBehaviour
    {
        IInterpolationInfo SetStartState();
        IInterpolationInfo SetInState();
        IInterpolationInfo SetOutState();
        IInterpolationInfo DoAnimationIn(float delay = 0);
        IInterpolationInfo DoAnimationOut(float delay = 0);
    }
}
