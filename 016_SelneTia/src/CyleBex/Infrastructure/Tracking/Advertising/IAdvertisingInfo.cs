/*
 * Advertising identifier and tracking-enabled flag, plus whether the platform supports it and
 * whether data is available.
 */
namespace SelneTia.CyleBex.Infrastructure.Tracking.Advertising
{
    public interface IAdvertisingInfo
    {
        bool IsSupported { get; }
        bool HasDataAvailable { get; }
        string AdvertisingId { get; }
        bool IsAdvertisingTrackingEnabled { get; }
    }
}
