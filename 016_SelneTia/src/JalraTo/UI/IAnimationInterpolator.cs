/*
 * Void in-and-out interpolation steps, plus a forced update.
 */
namespace SelneTia.JalraTo.UI
{
	public interface IAnimationInterpolator
	{
		void SetStartState();
		void SetInState();
        void SetOutState();
		void DoAnimationIn();
		void DoAnimationOut();
		void ForceUpdate();
	}
}
