/*
 * Reads the reply to a mobile payload being sent. The base error reader runs first. When input is
 * non-null, the optional "user" and "crm" nodes are read into new Player and Crm objects, and
 * either property stays null when its key is absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class MobilePayloadSentData : ErrorableData, IMobilePayloadSentData
    {
        public IPlayer User { get; private set; }
        public ICrm Crm { get; private set; }

        private const string UserKey = "user";
        private const string CrmKey = "crm";

        public override void Read(IJSonObject input)
        {
            // Called before the null check, so the base class receives the input unchanged.
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(UserKey))
                {
                    var player = new Player();
                    player.Read(input[UserKey]);
                    User = player;
                }

                if (input.Contains(CrmKey))
                {
                    var crm = new Crm();
                    crm.Read(input[CrmKey]);
                    Crm = crm;
                }
            }
        }
    }
}
