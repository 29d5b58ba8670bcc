/*
 * Model that exposes the platform, build version, build number and locale as strings, plus a
 * logging call.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Native
{
    public interface INativeModel : IModel
    {
        string Platform { get; }
        string BuildVersion { get; }
        string BuildNumber { get; }
        string Locale { get; }
        void Log(string logMessage);
    }
}
