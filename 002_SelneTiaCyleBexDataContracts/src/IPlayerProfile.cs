/*
 * A profile view: a display name, the player's badges and play statistics.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPlayerProfile
    {
        string ProfileName { get; }
        
        IBadges Badges { get; }
        
        IStats Stats { get; }
    }
}
