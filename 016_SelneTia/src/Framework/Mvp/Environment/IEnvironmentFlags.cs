/*
 * Exposes Unity editor and Android flags as boolean properties.
 */
namespace SelneTia.Framework.Mvp.Environment
{
    public interface IEnvironmentFlags
    {
        bool UNITY_EDITOR { get; }
        bool UNITY_ANDROID { get; }
    }
}
