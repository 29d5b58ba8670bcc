using SelneTia.Framework.Mvp.Models;

namespace SelneTia.Framework.Mvp.Models.Crms
{
    /// <summary>
    /// ICrmModel is responsible for managing the state of CRM settings defined in the configuration of <see cref="SelneTia.CoreTech.DataContracts.IGameConfiguration"/> 
    /// through <see cref="SelneTia.CoreTech.DataContracts.ICrmConfiguration"/> This model can set feature flags 
    /// for anything defined within the CrmConfiguration (i.e. <see cref="SelneTia.CoreTech.DataContracts.ICrmConfigurationItem"/>). It is important to note that
    /// any enabled features are marked as prototype and should only be enabled in the case of an "A/B test"
    /// </summary>
    public interface ICrmModel : IModel
    {
        /// <summary>
        /// A single flag for the whole CRM feature set. Per-item settings stay in the CRM
        /// configuration.
        /// </summary>
        bool IsEnabled{ get; set; }
    }
}
