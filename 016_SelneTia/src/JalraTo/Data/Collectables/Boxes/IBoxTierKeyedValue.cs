namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    /// <summary>
    /// An entry keyed by the box tier's asset id from the server.
    /// </summary>
    public interface IBoxTierAssetIdKey
    {
        int ServerAssetId { get; }
    }

    /// <summary>
    /// The value a box tier entry holds.
    /// </summary>
    public interface IBoxTierKeyedValue<TValue>
    {
        TValue Value { get; }
    }
}
