/*
 * Contract for game recovery data: where it is stored, clearing it for a given game and file,
 * sending it to the server, and corrupting all of it.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Service
{
    public interface IRecoveryAssetService : IModel
    {
        string RecoveryLocation { get; }

        void ClearRecoveryData(IGameConfiguration gameConfiguration, string gamePersistentDataFile);

        void SendRecoveryDataToServer(IGameConfiguration gameConfiguration);

        void CorruptAllRecoveryData();
    }
}
