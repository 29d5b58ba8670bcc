/*
 * Reads a block of a worksheet's cells and passes each cell to a caller-supplied callback. Process
 * queries the cell feed starting at MinRow, across columns MinCol through MaxCol, with no row
 * limit. It keeps the returned entries for EntryCollection and then calls the callback once per
 * cell.
 */
using System;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace SelneTia.Collectables.Prototype.GoogleSheets.WorksheetProcessors
{
  public sealed class WorksheetCellProcessor : IWorksheetProcessor
  {
  	public readonly uint		MinRow;
  	public readonly uint		MinCol;
  	public readonly uint		MaxCol;
  
    public WorksheetCellProcessor(uint minRow, uint minCol, uint maxCol, Action<CellEntry> processCell)
    {
      this.MinRow = minRow;
      this.MinCol = minCol;
      this.MaxCol = maxCol;
      this._processCell = processCell;
    }

    private readonly Action<CellEntry> _processCell;
	  private AtomEntryCollection _entryCollection;

    public AtomEntryCollection EntryCollection
    {
      get { return _entryCollection; }
    }

    public void Process(SpreadsheetsService service, WorksheetEntry worksheet)
	  {
      var cellQuery = new CellQuery(worksheet.CellFeedLink);
      cellQuery.MinimumRow = MinRow;
      cellQuery.MinimumColumn = MinCol;
      cellQuery.MaximumColumn = MaxCol;
      var cellFeed = service.Query(cellQuery);

      _entryCollection = cellFeed.Entries;
      // Callbacks run in feed order on the calling thread; EntryCollection already holds this
      // batch, so a callback may read it.
      foreach (AtomEntry entry in cellFeed.Entries)
      {
        var cellEntry = (CellEntry) entry;
        _processCell(cellEntry);
      }
	  }

  }
}
