/*
 * Reads the fcm_project_id key as a string into FcmProjectNumber, which stays null when the key is
 * absent.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class GoogleServicesConfiguration : IGoogleServicesConfiguration, IJSonReadable
    {
        public string FcmProjectNumber { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains("fcm_project_id"))
            {
                FcmProjectNumber = input["fcm_project_id"].StringValue;
            }
        }
    }
}
