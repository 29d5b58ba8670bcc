/*
 * Reads one recovery-log record: numeric ids, names and a log file path copied as they are, plus
 * creation and update times parsed from text.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class GdkRecoveryLogResponse : IGdkRecoveryLogResponse, IJSonReadable
    {
        private const string IdKey = "id";
        private const string GameAccountIdKey = "game_account_id";
        private const string GameNameKey = "game_name";
        private const string LogFilePathKey = "log_file_path";
        private const string CreatedAtKey = "created_at";
        private const string UpdatedAtKey = "updated_at";
        private const string PlatformAccountIdKey = "platform_account_id";
        private const string ClientIdKey = "client_id";
        private const string VersionIdKey = "version_id";

        /// <summary>
        /// Each property keeps its default (0, null or DateTime.MinValue) when its key is missing,
        /// so callers cannot tell a missing id from an id of 0.
        /// </summary>
        public int Id { get; private set; }
        public int GameAccountId { get; private set; }
        public string GameName { get; private set; }
        public string LogFilePath { get; private set; }
        public DateTime CreatedAt { get; private set; }
        public DateTime UpdatedAt { get; private set; }
        public int PlatformAccountId { get; private set; }
        public string ClientId { get; private set; }
        public int VersionId { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].Int32Value;
            }
            if (input.Contains(GameAccountIdKey))
            {
                GameAccountId = input[GameAccountIdKey].Int32Value;
            }
            if (input.Contains(GameNameKey))
            {
                GameName = input[GameNameKey].StringValue;
            }
            if (input.Contains(LogFilePathKey))
            {
                LogFilePath = input[LogFilePathKey].StringValue;
            }
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read, whereas Json.ToDateTime logs and returns a default. The result is not
            // converted to UTC here, so its Kind follows the text; a trailing Z yields a
            // local-kind value adjusted to the machine's time zone.
            if (input.Contains(CreatedAtKey))
            {
                CreatedAt = DateTime.Parse(input[CreatedAtKey].StringValue);
            }
            if (input.Contains(UpdatedAtKey))
            {
                UpdatedAt = DateTime.Parse(input[UpdatedAtKey].StringValue);
            }
            if (input.Contains(PlatformAccountIdKey))
            {
                PlatformAccountId = input[PlatformAccountIdKey].Int32Value;
            }
            // ClientId is kept as text while the other ids are integers.
            if (input.Contains(ClientIdKey))
            {
                ClientId = input[ClientIdKey].StringValue;
            }
            if (input.Contains(VersionIdKey))
            {
                VersionId = input[VersionIdKey].Int32Value;
            }
        }
    }
}
