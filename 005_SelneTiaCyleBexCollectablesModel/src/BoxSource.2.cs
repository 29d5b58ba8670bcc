namespace SelneTia.CyleBex.Collectables.Model
{
    /// <summary>
    /// UNKNOWN is the first member, so it is 0 and the default of an unset BoxSource.
    /// </summary>
    public enum BoxSource
    {
        UNKNOWN,
        SPIN,
        LEVELUP,
        CRM
        
        
    }
}
