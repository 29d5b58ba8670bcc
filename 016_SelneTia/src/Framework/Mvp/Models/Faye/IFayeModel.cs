/*
 * Contract for a model that holds a Faye configuration, connects, starts and stops the connection,
 * and raises Connected.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Faye
{
    public interface IFayeModel : IModel
    {
        bool IsConnected { get; }
        IFayeConfiguration FayeConfiguration { get; set; }

        event Action Connected;

        void TryConnectFaye();
        void StartFaye();
        void StopFaye();
    }
}
