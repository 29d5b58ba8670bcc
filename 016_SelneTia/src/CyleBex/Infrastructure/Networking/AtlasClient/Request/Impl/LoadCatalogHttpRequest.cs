/*
 * Builds the catalog-load form post: the base fields plus an optional location and an optional
 * type, each added only when not null.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class LoadCatalogHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string LocationKey = "location";

    private const string TypeKey = "type";

    #endregion

    #region Constructor

    public LoadCatalogHttpRequest(string apiToken, string client, string version, string location = null, string type = null)
      : base(apiToken, client, version)
    {
      if (location != null)
      {
        FormData.Add(LocationKey, location);
      }

      // Only null is skipped. A null types list in the other constructor arrives as null and adds
      // nothing, while an empty list joins to "" and is still added.
      if (type != null)
      {
        FormData.Add(TypeKey, type);
      }
    }

    /// <summary>
    /// Several types are sent as one comma-separated type, e.g. "coins,vip".
    /// </summary>
    public LoadCatalogHttpRequest(string apiToken, string client, string version, string location, System.Collections.Generic.IEnumerable<string> types)
      : this(apiToken, client, version, location, types == null ? null : string.Join(",", types))
    {
    }

    #endregion
  }
}
