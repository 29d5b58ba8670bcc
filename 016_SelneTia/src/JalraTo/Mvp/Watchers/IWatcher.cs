namespace SelneTia.JalraTo.Mvp.Watchers
{
	/// <summary>
	/// A scene behaviour that reacts to application events, found through IWatcherLocator by its
	/// type.
	/// </summary>
	public interface IWatcher
	{
	}
}
