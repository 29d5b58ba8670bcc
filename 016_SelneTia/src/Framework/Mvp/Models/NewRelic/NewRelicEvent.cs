/*
 * Event kinds reported to New Relic; asset management is the only one.
 */
namespace SelneTia.Framework.Mvp.Models.NewRelic
{
    public enum NewRelicEvent
    {
        AssetManagement
    }
}
