/*
 * Animation swapper driven by integer triggers, with a next-trigger step and a forced update.
 */
namespace SelneTia.JalraTo.UI
{
	public interface IAnimationSwapper
	{
		void SetTrigger(int trigger);
		void SetNextTrigget();
		void ForceUpdate();
	}
}
