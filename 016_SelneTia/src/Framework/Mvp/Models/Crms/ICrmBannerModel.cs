/*
 * CRM banner model exposing the current banner, whether one exists, and show and hide events.
 */
namespace SelneTia.Framework.Mvp.Models.Crms
{
    using System;
    using SelneTia.Framework.Mvp.Models.Crms.Data;

    public interface ICrmBannerModel : IModel
    {
        event Action ShowBanner;
        event Action HideBanner;

        ICrmBanner Crm { get; }
        bool HasBanner { get; }
    }
}
