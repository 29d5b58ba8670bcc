namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model of a provider.
    /// </summary>
    public interface IProvider
    {
        /// <summary>
        /// Game provider name and its call and authorization endpoints.
        /// </summary>
        string Name { get; }

        string CallEndpoint { get; }

        string PartnerId { get; }
        string ClientAuthorizationUrl { get; }
    }
}
