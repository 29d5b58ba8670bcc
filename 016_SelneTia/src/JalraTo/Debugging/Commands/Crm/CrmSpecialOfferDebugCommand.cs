/*
 * Crms command SpecialOffer: loads special_offer.json through the base Load and publishes the
 * resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmSpecialOfferDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "SpecialOffer")]
        public void CrmSpecialOffer()
        {
            Load("special_offer").Then(Router.Publish<ICrm>);
        }
    }
}
