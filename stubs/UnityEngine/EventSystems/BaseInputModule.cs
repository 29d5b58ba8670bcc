// Stands in for UnityEngine.EventSystems.BaseInputModule: the input component beside the EventSystem, here only switched on and off.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
