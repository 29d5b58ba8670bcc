/*
 * Typed JSON response that checks the error headers first and then runs the JSON base validation.
 * It rejects a body whose version block marks an update as required.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class AtlasHttpResponse<TType> : JsonResponse<TType> where TType : class
    {
        public AtlasHttpResponse() { }
        /// <summary>
        /// Stays null when the body has no "version" member.
        /// </summary>
        public IVersionControl Versioning { get; private set; }

        public override void Validate()
        {
            AtlasHttpResponse.Validate(this, Headers);
            base.Validate();
        }

        /// <summary>
        /// Versioning is parsed before IsRequired is tested, so the parsed value stays on the
        /// response even when VersionRequiredException is thrown.
        /// </summary>
        protected override void ValidateJson(IJSonObject data)
        {
            if (data.Contains("version"))
            {
                Versioning = Factory<IVersionControl>.Parse(data["version"]);

                if (Versioning.IsRequired)
                {
                    throw new VersionRequiredException(this, Versioning);
                }
            }
        }
    }
}
