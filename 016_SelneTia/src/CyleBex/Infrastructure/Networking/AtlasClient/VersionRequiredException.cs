/*
 * Exception for a response rejected over its version. It is built with the
 * VersionIsInvalidOrNotSpecified error and keeps the version control it was checked against.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
  public class VersionRequiredException : AtlasException
  {
    #region Constants

    private const string ErrorMessage = "Version is invalid.";

    #endregion

    #region Constructor

    public VersionRequiredException(HttpResponse response, IVersionControl versioning) : base(response, ErrorMessage, AtlasError.VersionIsInvalidOrNotSpecified)
    {
      Versioning = versioning;
    }

    #endregion

    #region Properties

    public IVersionControl Versioning { get; private set; }

    public override string Message
    {
      // Appends the required version to the base message, separated by one space.
      get { return base.Message + " Required version is: " + Versioning.Version; }
    }

    #endregion
  }
}
