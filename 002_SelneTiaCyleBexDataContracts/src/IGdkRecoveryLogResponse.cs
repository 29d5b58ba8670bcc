/*
 * Server record of a GDK recovery log: ids for the log, game account, platform account and
 * version, the game name, the log file path, a client id, and created and updated times.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IGdkRecoveryLogResponse
    {
        int Id { get; }
        int GameAccountId { get; }
        string GameName { get; }
        string LogFilePath { get; }
        DateTime CreatedAt { get; }
        DateTime UpdatedAt { get; }
        int PlatformAccountId { get; }
        string ClientId { get; }
        int VersionId { get; }
    }
}
