/*
 * Builds one display action from a source of type T; T is contravariant.
 */
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;

namespace SelneTia.Framework.Mvp.Models.LiveOps.Factories
{
    public interface ILiveOpsDisplayActionFactory<in T>
    {
        ILiveOpsDisplayAction Create(T instance);
    }
}
