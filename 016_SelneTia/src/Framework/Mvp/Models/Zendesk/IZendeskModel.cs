/*
 * Declares a single action that opens the help center.
 */
namespace SelneTia.Framework.Mvp.Models.Zendesk
{
	public interface IZendeskModel : IModel
	{
		void ShowHelpCenter();
	}
}
