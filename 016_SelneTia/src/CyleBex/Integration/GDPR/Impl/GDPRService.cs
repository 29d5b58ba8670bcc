/*
 * Gets GDPR consent through a backend check, an optional prompt and a browser page, and carries
 * the check on when the app returns to the foreground. RequestConsent starts CheckConsent; a
 * successful check either completes at once or goes through ShowPopup to OpenUrl, which leaves the
 * state at Browser so that OnApplicationPause checks again on resume. Router updates supply the
 * consent URL, and the 'gdpr' A/B test can switch the flow off, in which case each request
 * succeeds at once. ReviewConsent opens the page address kept from the last successful check and
 * resolves on the next resume.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains;
using SelneTia.CyleBex.Integration.ABTesting;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.GDPR;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.OS;

namespace SelneTia.CyleBex.Integration.GDPR.Impl
{

	/// <summary>
	/// Used when the constructor gets no IUrlDelegate; it hands the address to Unity's
	/// Application.OpenURL.
	/// </summary>
	internal class DefaultUrlDelegate : IUrlDelegate
	{
		public void OpenUrl(string url)
		{
			UnityEngine.Application.OpenURL(url);
		}
	}

	/// <summary>
	/// Consent flow: request, then popup, then browser, then complete. One outstanding consent
	/// promise is shared by all callers until consent is given or a check fails.
	/// </summary>
	internal class GDPRService : IGDPRService
	{
		private readonly IAtlas _atlas;
		private readonly IDataRouterService _router;
		private readonly INativeMessageBox _nativeMessageBox;
		private readonly IUrlDelegate _urlDelegate;
		private readonly IAnalyticsEventService _analytics;
		/// <summary>
		/// Of these states only Browser is tested, in OnApplicationPause; the others record how far
		/// the flow has gone.
		/// </summary>
		private enum State
		{
			Pending,
			Request,
			Popup,
			Browser,
			Complete
		}
		private State _state;

		/// <summary>
		/// Null while no check is outstanding; every RequestConsent call in the meantime returns
		/// this same promise.
		/// </summary>
		private IPromise _request;
		private Func<string, IPromise> _popupDelegate;
		/// <summary>
		/// Only tested for null: until a configuration arrives, CheckConsent reports success
		/// without asking the backend.
		/// </summary>
		private string _url;
		private string _reviewUrl;
		private IPromise _reviewRequest;
		private bool _isEnabled = true;

		public GDPRService(IAtlas atlas, IDataRouterService router, INativeMessageBox nativeMessageBox, IUrlDelegate urlDelegate = null, IAnalyticsEventService analytics = null)
		{
			_atlas = atlas;
			_router = router;
			_nativeMessageBox = nativeMessageBox;
			_urlDelegate = urlDelegate ?? new DefaultUrlDelegate();
			_analytics = analytics;

			_state = State.Pending;

			_router.Subscribe<IConfiguration>(OnConfigurationUpdate);
			_router.Subscribe<System.Collections.Generic.IEnumerable<IAbTest>>(OnAbTest);
		}

		internal IUrlDelegate UrlDelegate
		{
			get { return _urlDelegate; }
		}

		private void OnAbTest(System.Collections.Generic.IEnumerable<IAbTest> tests)
		{
			var value = tests.Get("gdpr");
			// If there is no 'gdpr' test, or its value is anything but 'disabled', the flow stays
			// on; 'disabled' turns it off until a later update says otherwise.
			_isEnabled = value == null || value.Value != "disabled";
		}

		private void OnConfigurationUpdate(IConfiguration configuration)
		{
			_url = configuration.GDPRConsentUrl;
		}

		public IPromise RequestConsent(Func<string, IPromise> popupDelegate = null)
		{
			if (!_isEnabled)
			{
				var newPromise = new Promise();
				newPromise.Dispatch();
				return newPromise;
			}
			var request = _request;
			if (request == null)
			{
				// A popup delegate passed while a request is already outstanding is ignored, and
				// the first caller's delegate is kept.
				request = _request = new Promise();

				_popupDelegate = popupDelegate;

				CheckConsent();
			}

			return request;
		}

		public IPromise ReviewConsent()
		{
			var newPromise = new Promise();
			if (!CanReviewConsent)
			{
				newPromise.Dispatch();
				return newPromise;
			}

			if (_analytics != null)
			{
				_analytics.SendAnalyticsEvent("privacy_setting_accessed");
			}
			_reviewRequest = newPromise;
			OpenUrl(_reviewUrl);

			return _reviewRequest;
		}

		public bool CanReviewConsent
		{
			get {
				return _isEnabled && !string.IsNullOrEmpty(_reviewUrl); }
		}

		public void OnApplicationPause(bool isPaused)
		{
			if (isPaused)
				return;

			if (_state == State.Browser)
			{
				if (_request != null)
				{
					// The backend is asked again; if it still says to ask, the prompt and the
					// browser repeat, and otherwise ConsentGiven finishes the shared request.
					CheckConsent();
				}
				if (_reviewRequest != null)
				{
					_reviewRequest.Dispatch();
					_reviewRequest = null;
				}
			}
		}

		private void CheckConsent()
		{
			// _request is non-null here because each caller either sets it or tests it first.
			if (_url == null)
			{
				// Dispatch success anyway
				var request = _request;
				_request = null;
				_popupDelegate = null;
				request.Dispatch();
				return;
			}

			_state = State.Request;

			_atlas.CheckGDPRConsent()
				.Then((IGDPRConsentData data) => ConsentRequestSuccessful(data))
				.Fail((error) => ConsentRequestFailed(error));
		}

		private void ConsentRequestSuccessful(IGDPRConsentData data)
		{
			// An empty or missing page address keeps the one from an earlier check.
			if (!string.IsNullOrEmpty(data.Url))
			{
				_reviewUrl = urlWithHttpPrefix(data.Url);
			}

			if (data.ShouldAsk)
			{
				ShowPopup(data.PromptText, _reviewUrl);
			}
			else
			{
				ConsentGiven();
			}
		}

		private string urlWithHttpPrefix(string url)
		{
			var result = url;
			if (!result.StartsWith("http"))
			{
				result = "http://" + result;
			}
			return result;
		}

		private void ConsentRequestFailed(System.Exception error)
		{
			// The failure goes to the shared request, cleared first so that a caller retrying from
			// its failure handler starts a new check; retrying is the caller's to decide.
			var request = _request;
			_request = null;
			_popupDelegate = null;
			request.ReportFail(error);
		}

		private void ConsentGiven()
		{
			// Leaving the Browser state stops later resumes from checking again.
			_state = State.Complete;
			_request.Dispatch();
			_request = null;
			_popupDelegate = null;
		}

		private void ShowPopup(string promptText, string url)
		{
			_state = State.Popup;

			IPromise popupResult = _popupDelegate == null ? GetNativePopupResult(promptText) : _popupDelegate(promptText);

			// Finally opens the page whether the popup promise succeeds or fails.
			popupResult.Finally(() => OpenUrl(url));
		}

		private IPromise GetNativePopupResult(string promptText)
		{
			return _nativeMessageBox.ShowMessageBox(string.Empty, promptText, "Ok");
		}

		private void OpenUrl(string url)
		{
			// Set before opening, so that OnApplicationPause recognises the resume that follows
			// the browser.
			_state = State.Browser;
			_urlDelegate.OpenUrl(url);
		}
	}
}
