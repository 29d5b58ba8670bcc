namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// A reward definition.
    /// </summary>
    public interface IReward
    {
        /// <summary>
        /// Type tells which typed IReward&lt;T&gt; this is.
        /// </summary>
        int Id { get; }

        RewardType Type { get; }

        bool Autocollect { get; }
    }
}
