/*
 * Declares a timer whose only member is Destroy.
 */
namespace SelneTia.Framework.Utility.Timer
{
	public interface ITimer
	{
		void Destroy ();
	}
}
