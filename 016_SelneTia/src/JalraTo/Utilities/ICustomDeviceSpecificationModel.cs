/*
 * Model returning a CustomDeviceSpecification, with a flag for whether it is active in the editor.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Utilities
{
    public interface ICustomDeviceSpecificationModel : IModel
    {
        CustomDeviceSpecification GetCustomDeviceSpecification();
        bool ActiveInEditor { get; }
    }
}
