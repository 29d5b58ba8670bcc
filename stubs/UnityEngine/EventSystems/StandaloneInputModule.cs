// Stands in for UnityEngine.EventSystems.StandaloneInputModule: the input module a scene's EventSystem object carries (the Player's main scene has one); only switched on and off.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
    }
}
