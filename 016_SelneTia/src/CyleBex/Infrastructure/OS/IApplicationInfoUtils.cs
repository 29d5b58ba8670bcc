/*
 * Gives the app data path and the number of processes sharing the app's UID, created through a
 * factory.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    public interface IApplicationInfoUtils
    {
        string AppDataPath { get; }
        int ProcessCountWithSameUID { get; }
    }
    
    public interface IApplicationInfoUtilsFactory
    {
        IApplicationInfoUtils Create();
    }
}
