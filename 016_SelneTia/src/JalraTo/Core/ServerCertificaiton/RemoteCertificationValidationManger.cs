/*
 * Installs a process-wide certificate check for connections made through ServicePointManager. The
 * callback rejects a host-name mismatch or a missing certificate at once and accepts a certificate
 * with no policy errors. For any other errors it rebuilds the chain with online revocation
 * checking before deciding.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SelneTia.JalraTo.Core.ServerCertificaiton
{
    public static class RemoteCertificationValidationManger
    {
        /// <summary>
        /// Replaces any earlier callback and affects only validations that happen after this call.
        /// </summary>
        public static void ApplyServerCertificateValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
        }

        private static bool RemoteCertificateValidationCallback(
            Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            bool result = true;
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            {
                return false;
            }

            // If validation failed, rebuild the chain with online revocation checking,
            // skipping only statuses where the revocation status is unknown.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                // Each chain status other than RevocationStatusUnknown triggers a rebuild of the
                // whole chain with a one-minute URL timeout, and the first failed rebuild rejects
                // the certificate. If every status is RevocationStatusUnknown, or there are none,
                // the result stays true.
                for (int index = 0; index < chain.ChainStatus.Length; index++)
                {
                    if (chain.ChainStatus[index].Status == X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        continue;
                    }

                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2) certificate);
                    if (!chainIsValid)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
