using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to marking the tutorial seen; a successful reply carries no data.
    /// </summary>
    public interface ITutorialSeenData : IJSonReadable
    {
    }
}
