using SelneTia.Framework.Mvp.Models.LiveOps;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
    /// <summary>
    /// ICrmBanner is responsible for being a bridge between the visual representation of a <see cref="CrmTopperController"/>'s
    /// <see cref="ICrmBanner"/> and a one-size-fits-all interface that we can use for any generic use-case (i.e. <see cref="ILiveOpsItem"/>)
    /// </summary>
    public interface ICrmBanner : ILiveOpsItem
    {
        /// <summary>
        /// These are the banner's own show and click entry points. ILiveOpsItem also exposes the
        /// generic Shown and Clicked.
        /// </summary>
        void ShowBanner();
        void ClickBanner();
    }
}
