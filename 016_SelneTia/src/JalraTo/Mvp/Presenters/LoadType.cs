/*
 * Load targets. Nothing is 0, so it is the default value.
 */
namespace SelneTia.JalraTo.Mvp.Presenters
{
    public enum LoadType
    {
        Nothing,
        Lobby,
        Provider,
        Game,
        CollectablesServerData
    }
}
