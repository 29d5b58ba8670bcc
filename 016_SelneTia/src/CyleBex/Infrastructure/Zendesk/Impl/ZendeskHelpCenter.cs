/*
 * Drives the Zendesk help center through ZendeskSDK. Initialize hands the host GameObject and the
 * three required settings to ZDKConfig. SetContactConfig only stores tags, info and subject; Show
 * later copies them into the contact configuration of the options it passes to
 * ZDKHelpCenter.ShowHelpCenter.
 */
using System;
using System.Collections;
using UnityEngine;
using ZendeskSDK;

namespace SelneTia.CyleBex.Infrastructure.Zendesk.Impl
{
	internal class ZendeskHelpCenter : IHelpCenter
	{

	  private ContactConfig _config;
    private readonly GameObject _gameObject;

    public ZendeskHelpCenter(GameObject gameObject)
    {
      _gameObject = gameObject;
    }

	  private class ContactConfig
	  {
	    public string[] Tags;
	    public string Info;
	    public string Subject;
	  }

	  public bool IsSupported
	  {
		  get { return true; }
	  }

	  public void Initialize(string zendeskUrl = null, string applicationId = null, string oauthClientId = null)
	  {
	    // Each value is checked in turn, so the first null one stops the call before ZDKConfig is
	    // touched.
	    if (zendeskUrl == null) throw new ArgumentNullException("Zendesk URL cannot be null");
	    if (applicationId == null) throw new ArgumentNullException("Application Id cannot be null");
	    if (oauthClientId == null) throw new ArgumentNullException("OAuth Client Id cannot be null");
  
	    ZDKConfig.Initialize(_gameObject, zendeskUrl, applicationId, oauthClientId);
	  }

	  public void UpdateUserDetails(string name, string email)
	  {
	    ZDKConfig.AuthenticateAnonymousIdentity(name, email);
	  }

	  /// <summary>
	  /// Write-only: each assignment goes straight to ZDKConfig, and nothing is kept to read back.
	  /// </summary>
	  public Hashtable CustomFields
	  {
      set
      {
        ZDKConfig.SetCustomFields(value);
      }
	  }

	  public void SetContactConfig(string[] tags, string info, string subject)
	  {
      _config = new ContactConfig() {Tags=tags, Info=info, Subject=subject};
	  }

	  public void Show(string[] articleFilters)
	  {
	    var options = new ZDKHelpCenter.HelpCenterOptions()
	    {
	      ContactUsButtonVisibility = ZDKHelpCenter.ContactUsButtonVisibility.ArticleListAndArticle	      
	    };

	    // Label filters are set only when given; with null, IncludeLabelNames keeps its default.
	    if(articleFilters != null)
        options.IncludeLabelNames = articleFilters;

      // Without a prior SetContactConfig, the options keep their default contact configuration; a
      // later SetContactConfig replaces the stored one for the Show calls that follow.
      if(_config != null)
        options.ContactConfiguration = new ZDKHelpCenter.ContactConfiguration()
	      {
	        Tags = _config.Tags,
          AdditionalInfo = _config.Info,
          RequestSubject = _config.Subject
	      };

    ZDKHelpCenter.ShowHelpCenter(options);
	  }

	  private void OnZendeskCallback(string results)
    {
      // Passes the raw result string through unchanged.
      ZDKConfig.CallbackResponse(results);
    }

	}

}
