/*
 * Fluent form builder: each Add call returns the builder for chaining, and Build produces a Unity
 * WWWForm.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    public interface IWWWFormBuilder
    {
        IWWWFormBuilder AddField(string key, string name);
        IWWWFormBuilder AddBinaryData(string key, byte[] data);
        UnityEngine.WWWForm Build();
    }
}
