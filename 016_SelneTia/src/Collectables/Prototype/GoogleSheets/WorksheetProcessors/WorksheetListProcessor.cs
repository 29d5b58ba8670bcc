/*
 * Reads a worksheet row by row through its list feed and passes each row, and optionally each of
 * its cells, to callbacks. Process finds the worksheet's list-feed link, builds or reuses a
 * ListQuery for it, runs the query and stores the entries for EntryCollection. Both lookups are
 * cached per processor, keyed first by the WorksheetEntry object and then by the link, so reusing
 * the processor on the same entry skips the link search and the query construction.
 */
using System;
using System.Collections.Generic;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace SelneTia.Collectables.Prototype.GoogleSheets.WorksheetProcessors
{
  public sealed class WorksheetListProcessor : IWorksheetProcessor
  {
  	private AtomLink	_listFeedLink;

  	private readonly Action<ListEntry> _processList;
    private readonly Action<ListEntry.Custom> _processRowCell;

	  private AtomEntryCollection _entryCollection;

    /// <summary>
    /// Either callback may be null; Process skips whichever one is missing.
    /// </summary>
    public WorksheetListProcessor(Action<ListEntry> processList = null, Action<ListEntry.Custom> processRowCell = null)
    {
      this._processList = processList;
      this._processRowCell = processRowCell;
    }

    private readonly IDictionary<WorksheetEntry, AtomLink>	_atomLinks = new Dictionary<WorksheetEntry, AtomLink>();
    private readonly IDictionary<AtomLink, ListQuery>				_listQueries = new Dictionary<AtomLink, ListQuery>();

    private AtomLink GetListFeedLink(WorksheetEntry worksheet)
    {
      AtomLink atomLink;
      if (!_atomLinks.TryGetValue(worksheet, out atomLink))
      {
        // Fetch the list feed of the worksheet.
        const string listRel = "http://schemas.google.com/spreadsheets/2006#listfeed";
        atomLink = worksheet.Links.FindService(listRel, null);
        _atomLinks[worksheet] = atomLink;
      }
      return atomLink;
    }

    private ListQuery GetListQuery(AtomLink atomLink)
    {
      ListQuery listQuery;
      if (!_listQueries.TryGetValue(atomLink, out listQuery))
      {
        listQuery = new ListQuery(atomLink.HRef.ToString());
        _listQueries[atomLink] = listQuery;
      }
      return listQuery;
    }


    public AtomEntryCollection EntryCollection
    {
      get { return _entryCollection; }
    }

    public void Process(SpreadsheetsService service, WorksheetEntry worksheet)
	  {   
      var listFeedLink = GetListFeedLink(worksheet);
      
      // Fetch the list feed.      
      var listQuery = GetListQuery(listFeedLink);
      var feed = service.Query(listQuery);

      _entryCollection = feed.Entries;

      // For each row, the row callback runs before any of that row's cell callbacks.
      foreach (ListEntry listEntry in feed.Entries)
      {
        if (_processList != null)
        {
          _processList(listEntry);  
        }

        if (_processRowCell != null)
        {
          foreach (ListEntry.Custom custom in listEntry.Elements)
          {
            _processRowCell(custom);
          }  
        }

			}
	  }
  }

}
