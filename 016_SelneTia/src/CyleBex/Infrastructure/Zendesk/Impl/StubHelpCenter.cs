/*
 * Stands in for the help center where Zendesk is not supported: IsSupported is false, each method
 * only writes a log line, and CustomFields only holds whatever is assigned to it.
 */
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Zendesk.Impl
{
	internal class StubHelpCenter : IHelpCenter
	{

	  public StubHelpCenter()
	  {
	  }

	  public bool IsSupported
	  {
	    get { return false; }
	  }

	  public void Initialize(string zendeskUrl = null, string applicationId = null, string oauthClientId = null)
	  {
	    Debug.Log("Zendesk Unity Plugin - ZendeskStub - Initalize");
	  }

	  public void UpdateUserDetails(string name, string email)
	  {
	    Debug.Log("Zendesk Unity Plugin - ZendeskStub - UpdateUserDetails");
	  }

	  public System.Collections.Hashtable CustomFields { get; set; }

	  public void SetContactConfig(string[] tags, string info, string subject)
	  {
	    Debug.Log("Zendesk Unity Plugin - ZendeskStub - SetContactConfig");
	  }

	  public void Show(string[] articleFilters)
	  {
	    Debug.Log("Zendesk Unity Plugin - ZendeskStub - Show");
	  }

	}
}
