/*
 * Reads a bonus-status response. Error handling comes from the base reader, and then the optional
 * "bonuses" array is turned into bonus objects through BonusFactory, skipping and logging those it
 * cannot build.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BonusesStatus : ErrorableData, IBonusesStatus
    {
        public IEnumerable<IBonus> Bonuses { get; private set; }

        private const string BonusesKey = "bonuses";

        public override void Read(IJSonObject input)
        {
            base.Read(input);
                
            if (input != null)
            {
                if (input.Contains(BonusesKey))
                {
                    var bonuses = new List<IBonus>();

                    foreach (var jsonBonus in input[BonusesKey].ArrayItems)
                    {
                        // Unbuildable entries are logged with their JSON and left out, so the list
                        // may be shorter than the array.
                        IBonus bonus = BonusFactory.CreateFrom(jsonBonus);
                        if (bonus != null)
                        {
                            bonuses.Add(bonus);
                        }
                        else
                        {
                            Logger.Warn?.Invoke(this, string.Format("Not supported bonus [{0}]", jsonBonus));
                        }
                    }

                    // Bonuses stays null when the key is missing.
                    Bonuses = bonuses;
                }
            }
        }
    }
}
