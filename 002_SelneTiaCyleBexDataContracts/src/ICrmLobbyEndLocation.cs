namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// End location that returns to the lobby; it has no fields beyond the base.
    /// </summary>
    public interface ICrmLobbyEndLocation : ICrmEndLocation
    {
    }
}
