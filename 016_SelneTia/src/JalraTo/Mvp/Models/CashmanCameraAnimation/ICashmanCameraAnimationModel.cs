/*
 * Model for a camera animation: it raises OnAnimationComplete with a GameCategory, reports
 * completion and takes a write-only IsEnabled switch.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.CashmanCameraAnimation 
{
    public interface ICashmanCameraAnimationModel : IModel
    {
        event Action<GameCategory> OnAnimationComplete;
        bool CameraAnimationIsComplete { get; }
        bool IsEnabled { set; }
    }
}
