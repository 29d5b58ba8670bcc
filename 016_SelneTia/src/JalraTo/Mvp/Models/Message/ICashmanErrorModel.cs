using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Message
{
    public interface ICashmanErrorModel : IErrorModel
    {
        void ForceReset();
        /// <summary>
        /// Controls whether out-of-space errors may be shown without a direct request.
        /// </summary>
        void SetAutomaticOutOfSpaceErrorDisplayingAllowed(bool isAllowed);
        BindableProperty<bool> IsOutOfSpaceErrorEnabled { get; }
        /// <summary>
        /// Whether the internet is reachable, as the network reachability last reported it.
        /// </summary>
        BindableProperty<bool> hasNetworkReachability { get; }
    }

    /// <summary>
    /// Errors that provide their own text for the dismiss button.
    /// </summary>
    public interface ICustomDismissButtonLabelError
    {
        string DismissButtonLabel { get; }
    }
}
