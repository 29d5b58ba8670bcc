namespace SelneTia.JalraTo.Core.Components.Version
{
    /// <summary>
    /// The version the app reports as its own.
    /// </summary>
    public interface IApplicationVersion
    {
        string Version { get; }
    }
}
