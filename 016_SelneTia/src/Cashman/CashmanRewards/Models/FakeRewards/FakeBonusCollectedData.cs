/*
 * Wraps a given list of bonuses as a collect result that has no player, and whose error is never
 * assigned and so stays null.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models.FakeRewards
{
    public class FakeBonusCollectedData : IBonusesCollectedData
    {
        public FakeBonusCollectedData(IEnumerable<IBonus> bonuses)
        {
            Bonuses = bonuses;
        }

        /// <summary>
        /// Always null, because the result does not come from a server response.
        /// </summary>
        public IPlayer User { get { return null; } }

        public IEnumerable<IBonus> Bonuses { get; private set; }
        public IError Error { get; private set; }
    }
}
