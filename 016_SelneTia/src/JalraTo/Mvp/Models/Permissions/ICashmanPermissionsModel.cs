/*
 * Permissions model that handles device permissions one at a time. CurrentPermission, the three
 * pending flags and two bindable properties expose the step in progress.
 * EnsureAllPermissionsGranted returns a promise, and the void methods let a presenter run a
 * request, process its result, clear the user notification and move on to the next permission.
 */
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Device.Impl;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Permissions
{
    public interface ICashmanPermissionsModel : IModel
    {
        bool Enabled { get; set; }
        bool AllPermissionsGranted { get; }
        Permission CurrentPermission { get; }
        bool IsUserPermissionNotificationPending { get; }
        bool IsUserPermissionActionPending { get; }
        bool IsPermissionResultPending { get; }
        IPromise EnsureAllPermissionsGranted();
        /// <summary>
        /// Checks a single permission, apart from the overall AllPermissionsGranted flag.
        /// </summary>
        bool HasPermissionFor(Permission permission);

        BindableProperty<PermissionNotification> CurrentPermissionsNotification { get; }
        BindableProperty<PermissionRequestResult> CurrentPermissionRequestResult { get; }

        void ExecutePermissionRequest();
        void ResumeCheckingNextPermission();
        void ProcessPermissionResult();
        void ClearCurrentUserNotification();
    }
}
