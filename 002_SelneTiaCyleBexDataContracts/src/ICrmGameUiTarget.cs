/*
 * A CRM target naming a UI element type within a game.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmGameUiTarget : ICrmTarget
    {
        CrmUiElementType UiElementType { get; }
    }
}
