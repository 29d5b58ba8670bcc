/*
 * A disposable set of CRM assets read by index, either as a typed stream or as bytes.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System;
    using System.IO;

    public interface ICrmAssets : IDisposable
    {
        bool TryGetStream<T>(int index, out T stream) where T : Stream;

        bool TryGetBytes(int index, out byte[] bytes);
    }
}
