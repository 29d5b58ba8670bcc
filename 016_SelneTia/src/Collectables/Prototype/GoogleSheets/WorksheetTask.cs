/*
 * Pairs one worksheet processor with the spreadsheet and worksheet names that locate its data, and
 * reports the outcome through events. SpreadsheetAccessor.RunTask reads the names and reports
 * failed lookups through ReportException; otherwise it calls Init and then Execute.
 */
using System;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using SelneTia.Collectables.Prototype.GoogleSheets.WorksheetProcessors;

namespace SelneTia.Collectables.Prototype.GoogleSheets
{
  public class WorksheetTask : IDisposable
  {
    /// <summary>
    /// Both events start with an empty handler, so they stay non-null until Dispose or the
    /// finalizer sets them to null.
    /// </summary>
    public event Action				OnTaskComplete 	= delegate {  };
    public event Action<Exception>	OnTaskFailed		= delegate {  };

	  private SpreadsheetsService				_service;
    private WorksheetEntry			_worksheet;

	  private readonly IWorksheetProcessor 		_processor;
    
  	private string			_spreadsheetName;
	  private string			_worksheetName;

    public WorksheetTask(IWorksheetProcessor processor, string spreadsheetName = null, string worksheetName = null)
    {
      _processor = processor;

      _spreadsheetName = spreadsheetName;
      _worksheetName = worksheetName;
    }

    public string WorksheetName
    {
      get { return _worksheetName; }
      set { _worksheetName = value; }
    }

    public string SpreadsheetName
    {
	    get { return _spreadsheetName; }
      set { _spreadsheetName = value; }
    }

	  public void Init(SpreadsheetsService service, WorksheetEntry worksheet)
	  {
	    _service = service;
	    _worksheet = worksheet;
	  }

    internal void ReportException(Exception exception)
    {
      if (OnTaskFailed != null) OnTaskFailed(exception);
    }

    public void Execute()
    {
      // An exception thrown by the processor or by an OnTaskComplete handler lands in the catch
      // and is passed to OnTaskFailed.
      try
      {
        _processor.Process(_service, _worksheet);

        if (OnTaskComplete != null) OnTaskComplete();
      }
      catch (Exception e)
      {
        OnTaskFailed(e);
      }
    }


	  #region Dispose Pattern 

    private void ReleaseUnmanagedResources()
    {
      OnTaskComplete = null;
      OnTaskFailed = null;
    }

    public void	Dispose()
    {
      ReleaseUnmanagedResources();
      GC.SuppressFinalize(this);
    }

    ~WorksheetTask()
    {
      ReleaseUnmanagedResources();
    }
    #endregion
	}
}
