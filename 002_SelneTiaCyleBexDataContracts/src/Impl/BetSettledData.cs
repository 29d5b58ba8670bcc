/*
 * Extends the after-spin parsing with an optional global vault section.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BetSettledData : AfterSpinUpdateData, IBetSettledData
    {
        private const string GlobalVaultKey = "global_vault";

        public IGlobalVault GlobalVault { get; private set; }


        public override void Read(IJSonObject input)
        {
            // A null input returns before any base reading, leaving User, Season and GlobalVault
            // null and both jackpot lists empty.
            if (input == null)
            {
                return;
            }
            
            base.Read(input);
            if (input.Contains(GlobalVaultKey))
            {
                var vault = new GlobalVault();
                vault.Read(input[GlobalVaultKey]);
                GlobalVault = vault;
            }
        }
    }
}
