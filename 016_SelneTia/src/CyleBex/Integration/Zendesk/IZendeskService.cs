/*
 * Exposes a help center, a call to show it, and application pause forwarding.
 */
using SelneTia.CyleBex.Infrastructure.Zendesk;

namespace SelneTia.CyleBex.Integration.Zendesk
{
    public interface IZendeskService
    {
        IHelpCenter Zendesk { get; }

        void OnApplicationPause(bool pauseStatus);
        void ShowHelpCenter();
    }
}
