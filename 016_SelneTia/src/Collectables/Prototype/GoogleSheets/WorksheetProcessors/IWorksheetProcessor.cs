/*
 * Contract for handling one Google Sheets worksheet through a SpreadsheetsService, and for
 * exposing an Atom entry collection.
 */
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace SelneTia.Collectables.Prototype.GoogleSheets.WorksheetProcessors
{
    public interface IWorksheetProcessor
    {
        void Process(SpreadsheetsService service, WorksheetEntry worksheet);

        AtomEntryCollection EntryCollection { get; }
    }
}
