/*
 * Wraps server error responses from the collectables API in exceptions whose message carries the
 * server's error code and text. The two sealed kinds let callers catch each case separately.
 */
using System;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.Integration.Collectables.Impl
{
    public abstract class CollectablesApiException : Exception
    {
        protected CollectablesApiException(ApiException<ErrorModel> innerException)
            : base(FormatExceptionMessage(innerException), innerException)
        {

        }

        private static string FormatExceptionMessage(ApiException<ErrorModel> exception)
        {
            // Runs while the base constructor's arguments are evaluated, so the inner exception
            // needs a non-null error body or construction itself fails.
            return string.Format("CollectablesApiException ServerError '{0}': {1}", exception.ErrorContent.Code, exception.ErrorContent.Message);
        }
    }

    public sealed class NoActiveSeasonException : CollectablesApiException
    {
        public NoActiveSeasonException(ApiException<ErrorModel> innerException) : base(innerException)
        {
        }
    }

    public sealed class FeatureDisabledException : CollectablesApiException
    {
        public FeatureDisabledException(ApiException<ErrorModel> innerException) : base(innerException)
        {
        }
    }
}
