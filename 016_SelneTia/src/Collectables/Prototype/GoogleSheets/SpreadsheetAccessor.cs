/*
 * Authorizes access to Google Sheets with stored OAuth 2.0 credentials, then resolves a
 * WorksheetTask's spreadsheet and worksheet names to entries and hands them to the task. Auth runs
 * inline or on a new thread: it exchanges an access code for tokens if needed, builds the static
 * SpreadsheetsService, then raises OnAuthorize, which sets IsAuthorized. RunTask must run after
 * that. It reads the spreadsheet feed and looks up the spreadsheet by title and the worksheet by
 * name. It reports any miss through the task, and otherwise calls Init and then Execute. The feed,
 * the service and the lock are static and shared by all instances, while the two lookup caches
 * belong to each instance.
 */
using System;
using System.Linq;
using System.Threading;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using SelneTia.JalraTo.Core.Google.OAuth2;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.JalraTo.Core.ServerCertificaiton;

namespace SelneTia.Collectables.Prototype.GoogleSheets
{
  public class SpreadsheetAccessor
  {
	  /// <summary>
	  /// Starts with an empty handler so it can be raised without a null check; the constructor
	  /// adds the handler that sets IsAuthorized.
	  /// </summary>
	  public event Action	OnAuthorize = delegate { };
	  public BindableProperty<bool> IsAuthorized
	  {
		  get { return _isAuthorized; }
	  }

	  /// <summary>
	  /// Backing flag exposed read-only through IsAuthorized; the only assignment sets it to true,
	  /// from OnAuthorize.
	  /// </summary>
	  private readonly MutableBindableProperty<bool> _isAuthorized = new MutableBindableProperty<bool>();
    private readonly OAuth2CredentialsStore _credentials;
    private readonly string _applicationName;
	  /// <summary>
	  /// Static, so every Auth call on any instance replaces it, and the cached feed stays the one
	  /// queried through whichever service existed at first use.
	  /// </summary>
	  private static SpreadsheetsService _service;

    public SpreadsheetAccessor(string applicationName, OAuth2CredentialsStore credentials, bool authorizeImmediately = true, bool authorizeAsync = true)
	  {
      RemoteCertificationValidationManger.ApplyServerCertificateValidation();      

      _applicationName = applicationName;
      _credentials = credentials;	    

      // Subscribed before Auth so that an immediate, synchronous authorization still sets
      // IsAuthorized.
      OnAuthorize += OnAuthorizedAccess;
      if (authorizeImmediately)
      {
        Auth(authorizeAsync);
      }  
	  }

    private void OnAuthorizedAccess()
	  {
      _isAuthorized.Value = true;
	  }

	  private GOAuth2RequestFactory RefreshAuthenticate()
    {
      var oAuth2Parameters = SpreadsheetsOAuth2TokenUtility.GetParameters(_credentials);
      OAuthUtil.CreateOAuth2AuthorizationUrl(oAuth2Parameters);

      return new GOAuth2RequestFactory("spreadsheet", _applicationName, oAuth2Parameters);
    }

	  /// <summary>
	  /// Fetched on first use and not reset in this class, so spreadsheets created afterwards are
	  /// not found by name.
	  /// </summary>
	  private static SpreadsheetFeed	_feed;
	  private static readonly object _cacheLock = new object();
	  private SpreadsheetFeed Feed
	  {
	    get
	    {
	      // GetSpreadsheet takes this same lock and then reads Feed, which locks again; Monitor
	      // locks are reentrant, so the nested acquire does not block.
	      lock (_cacheLock)
	      {
	        if (_feed == null)
	        {
	          _feed = GetFeed();  
	        }
	        return _feed;
	      }
	    }
	  }

    public void Auth(bool async)
	  {
      if (async)
      {
        // Each async call starts its own thread, and the caller learns of success only through
        // OnAuthorize or IsAuthorized; nothing signals the early return.
        var thread = new Thread(Auth_Internal) {Priority = ThreadPriority.AboveNormal};
        thread.Start();
      }
      else
      {
        Auth_Internal();
      }
	  }

	  private void Auth_Internal()
    {
      // Saved tokens take priority, and an access code is exchanged only when there are none. With
      // neither, the method logs and returns without raising OnAuthorize.
      if(!_credentials.HasTokens)
      {
        if (_credentials.HasAccessCode)
        {
          SpreadsheetsOAuth2TokenUtility.GetTokens(_credentials);
        }
        else
        {
          Log.Error(this, "OAuth 2.0: Tokens and Access Code not set");
          return;
        }
      }

      var factory = RefreshAuthenticate();

      _service = new SpreadsheetsService(_applicationName);
      _service.RequestFactory = factory;

      OnAuthorize();
    }

    public void RunTaskAsync(WorksheetTask worksheetTask, ThreadPriority priority = ThreadPriority.Normal)
    {
      var thread = new Thread(() => RunTask(worksheetTask)) {Priority = priority};
      thread.Start();
    }

    /// <summary>
    /// Keyed by spreadsheet title and worksheet name.
    /// Not found lookups are cached as null and never retried.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<string, WorksheetEntry> _cachedWorksheets = new System.Collections.Generic.Dictionary<string, WorksheetEntry>();

	  private SpreadsheetEntry GetSpreadsheet(string spreadsheetName)
	  {
	    lock (_cacheLock)
	    {
	      SpreadsheetEntry spreadSheetEntry;
	      // A null from AccessSpreadsheet is stored too, so TryGetValue succeeds on later calls
	      // and that title is not searched again.
	      if (!_cachedSpreadsheets.TryGetValue(spreadsheetName, out spreadSheetEntry))
	      {
	        // Make sure we have the spreadsheet we are after
	        spreadSheetEntry = AccessSpreadsheet(Feed, spreadsheetName);
	        _cachedSpreadsheets[spreadsheetName] = spreadSheetEntry;
	      }
	      return spreadSheetEntry;
	    }
	  }

	  private WorksheetEntry GetWorksheet(SpreadsheetEntry spreadsheet, string worksheetName)
	  {
	    lock (_cacheLock)
	    {
	      // The NUL separator keeps keys distinct where plain concatenation would clash:
	      // spreadsheet "AB" with worksheet "C" and spreadsheet "A" with worksheet "BC" would both
	      // give "ABC".
	      var key = spreadsheet.Title.Text + "\u0000" + worksheetName;
	      WorksheetEntry worksheetEntry;
	      if (!_cachedWorksheets.TryGetValue(key, out worksheetEntry))
	      {
	        // Make sure we have the worksheet we are after
	        worksheetEntry = AccessWorksheet(spreadsheet, worksheetName);
	        _cachedWorksheets[key] = worksheetEntry;
	      }
	      return worksheetEntry;
	    }
	  }

	  public void RunTask(WorksheetTask worksheetTask)
	  {
      // Reading Feed here triggers the first query, which needs the _service set by a completed
      // Auth.
      if (Feed.Entries.Count == 0)
      {
        worksheetTask.ReportException(new Exception("There are no spreadsheets in your docs."));
        return;
      }

	    var spreadsheet = GetSpreadsheet(worksheetTask.SpreadsheetName);
	    if (spreadsheet == null)
	    {
	      worksheetTask.ReportException(new Exception(String.Format("There is no spreadsheet with title \"{0}\" in your docs.",
	                                                                worksheetTask.SpreadsheetName)));
	      return;
	    }
	    var worksheet = GetWorksheet(spreadsheet, worksheetTask.WorksheetName);

	    if (worksheet == null)
	    {
	      worksheetTask.ReportException(new Exception(String.Format("There is no worksheet named \"{0}\" in spreadsheet \"{1}\"",
	                                                       worksheetTask.WorksheetName, worksheetTask.SpreadsheetName)));
	      return;
	    }
	    // Init must come before Execute so that the processor receives the service and the
	    // worksheet.
	    worksheetTask.Init(_service, worksheet);
      worksheetTask.Execute();	  	
	  }

	  private static SpreadsheetFeed GetFeed()
    {
      // Make a query to the Google Spreadsheets feed
      var query = new SpreadsheetQuery();

      // Make a request to the API and get all spreadsheets.
      return _service.Query(query);
    }

    private readonly System.Collections.Generic.IDictionary<string, SpreadsheetEntry>		_cachedSpreadsheets = new System.Collections.Generic.Dictionary<string, SpreadsheetEntry>();

    private SpreadsheetEntry AccessSpreadsheet(SpreadsheetFeed feed, string spreadSheetName)
    {
      // Returns the first spreadsheet whose title matches exactly and case-sensitively, or null if
      // none does.
      return feed.Entries.OfType<SpreadsheetEntry>().FirstOrDefault(spreadsheetFeed => spreadsheetFeed.Title.Text == spreadSheetName);
    }

    private WorksheetEntry	AccessWorksheet(SpreadsheetEntry spreadsheet, string worksheetName)
    {
      return spreadsheet.Worksheets.Entries.OfType<WorksheetEntry>().FirstOrDefault(sheet => sheet.Title.Text == worksheetName);
    }
  }
}
