namespace SelneTia.Cashman.CashmanRewards.Models
{
    /// <summary>
    /// How a multiplier bar starts: whether it drains, which object it is, and the behaviour prefabs
    /// to add to it.
    /// </summary>
    public interface IMultiplierInitializePayload
    {
        bool WillAnimationDrain { get; }

        string[] MultiplierBarBehaviourPrefabsPaths { get; }

        string GameObjectId { get; }
    }
}
