/*
 * Sealed, non-generic component reference closed over the collectables item container link type.
 */
using SelneTia.JalraTo.Views;

namespace SelneTia.JalraTo.Views.Collectables
{
	public sealed class CollectablesItemContainerComponentReference : AbstractComponentsReference<CollectablesItemContainerComponentLink>
	{
	}
}
