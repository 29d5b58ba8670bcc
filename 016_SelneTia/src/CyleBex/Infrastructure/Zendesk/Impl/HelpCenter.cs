/*
 * Forwards every help-center call to a platform implementation chosen on the first Initialize.
 * Devices at Android SDK level 21 or higher get a ZendeskHelpCenter bound to this GameObject, and
 * all others get a StubHelpCenter. Initialize must run before any other member, since each of them
 * dereferences the implementation field, which is null until then. Later Initialize calls keep the
 * same implementation and only pass the new settings on.
 */
using System.Collections;
using UnityEngine;
 
namespace SelneTia.CyleBex.Infrastructure.Zendesk.Impl
{
    internal class HelpCenter : MonoBehaviour, IHelpCenter
    {
        private const int ANDROID_5_API_LEVEL = 21;
        private IHelpCenter _platformHelpCenter;

        private int AndroidApiLevel()
        {
            // Reads the static SDK_INT field of android.os.Build.VERSION. The nested class is
            // written with $ because the Java bridge needs its binary name.
            using(var buildVersion = new AndroidJavaClass("android.os.Build$VERSION"))
                return buildVersion.GetStatic<int>("SDK_INT");
        }
        
        private IHelpCenter CreatePlatformSpecificHelpCenter()
        {
            // Example: a device reporting SDK_INT 23 gets the Zendesk implementation, and one
            // reporting 19 gets the stub.
            if(AndroidApiLevel() >= ANDROID_5_API_LEVEL)
                return new ZendeskHelpCenter(gameObject);
            return new StubHelpCenter();
        }

        public bool IsSupported
        {
            get { return _platformHelpCenter.IsSupported; }
        }
 
        public void Initialize(
                string zendeskUrl = null,
                string applicationId = null,
                string oauthClientId = null)
        {
            if(_platformHelpCenter == null)
                _platformHelpCenter = CreatePlatformSpecificHelpCenter();

            _platformHelpCenter.Initialize(zendeskUrl, applicationId, oauthClientId);
        }
         
        public void UpdateUserDetails(string name = "", string email = "")
        {
            _platformHelpCenter.UpdateUserDetails(name, email);
        }
         
        public Hashtable CustomFields
        {
            set { _platformHelpCenter.CustomFields = value; }
        }
         
        public void SetContactConfig(string[] tags, string info = "", string subject = "")
        {
            _platformHelpCenter.SetContactConfig(tags, info, subject);
        }
 
        public void Show(string[] articleFilters = null)
        {
            _platformHelpCenter.Show(articleFilters);
        }
    }
}
