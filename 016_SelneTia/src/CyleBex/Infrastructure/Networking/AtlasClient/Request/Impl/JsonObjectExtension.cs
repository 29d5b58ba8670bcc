/*
 * Adds a writer helper that writes a member name and then a JSON object parsed from the given
 * string, so raw JSON text is embedded as structure rather than as a quoted string.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    public static class JsonObjectExtension
    {
        public static void WriteJsonMember(this IJSonWriter writer, string name, string json)
        {
            writer.WriteMember(name);
            writer.Write(new JSonReader().ReadAsJSonObject(json));
        }
    }
}
