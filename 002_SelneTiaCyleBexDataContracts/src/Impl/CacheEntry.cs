/*
 * Records one cached file: whether it was downloaded, its file name and directory, a reference
 * count and a timestamp. The record round-trips through JSON under fixed member names. The
 * timestamp is stored as a Windows file time and read back with DateTime.FromFileTime, which
 * returns local time.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    #region Using Directives

    using System;

    #endregion

    internal class CacheEntry : ICacheEntry, IJSonSerializable
    {
        #region Constants and Fields

        private const string HasDownloadedKey = "HasDownloaded";

        private const string FileNameKey = "FileName";

        private const string DirectoryKey = "Directory";

        private const string ReferencesKey = "References";

        private const string TimestampKey = "Timestamp";

        #endregion

        #region Implemented Interfaces

        #region ICacheEntry

        public bool HasDownloaded { get; set; }

        public string FileName { get; set; }

        public string Directory { get; set; }

        public int References { get; set; }

        public DateTime Timestamp { get; set; }

        #endregion

        #region IJSonSerializable

        public void Write(IJSonWriter output)
        {
            output.WriteMember(HasDownloadedKey, this.HasDownloaded);
            output.WriteMember(FileNameKey, this.FileName);
            output.WriteMember(DirectoryKey, this.Directory);
            output.WriteMember(ReferencesKey, this.References);
            // ToFileTime throws for times before the file-time epoch, including the default
            // DateTime, so Timestamp must be set before Write is called.
            output.WriteMember(TimestampKey, this.Timestamp.ToFileTime());
        }
        /// <summary>
        /// A missing member leaves its property unchanged, except for FileName and Directory, whose
        /// absence clears HasDownloaded.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if ( input.Contains( HasDownloadedKey))
            {
                this.HasDownloaded = input[HasDownloadedKey].BooleanValue;
            }


            if ( input.Contains( FileNameKey))
            {
                this.FileName = input[FileNameKey].StringValue;
            }
            else
            {
                // This runs after HasDownloaded was read, so a record without FileName counts as
                // not downloaded even if it stored true. For example, {HasDownloaded:true,
                // Directory:"d"} reads back as false.
                this.HasDownloaded = false;
            }

            if (input.Contains(DirectoryKey))
            {
                this.Directory = input[DirectoryKey].StringValue;
            }
            else
            {
                this.HasDownloaded = false;
            }
            
            if (input.Contains(ReferencesKey))
            {
                this.References = input[ReferencesKey].Int32Value;
            }

            if (input.Contains(TimestampKey))
            {
                this.Timestamp = DateTime.FromFileTime(input[TimestampKey].Int64Value);
            }
        }

        #endregion

        #endregion
    }
}
