/*
 * A model locator that also returns watchers by a class type implementing IWatcher.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Watchers
{
	public interface IWatcherLocator : IModelLocator
    {
        TWatcher GetWatcher<TWatcher>()
            where TWatcher : class, IWatcher;
    }
}
