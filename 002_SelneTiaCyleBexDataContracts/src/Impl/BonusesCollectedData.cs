/*
 * Reads the response to collecting bonuses. The base error reader runs first, then the optional
 * user and bonus list are read. Each bonus is built through BonusFactory, and entries it cannot
 * build are logged and dropped.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BonusesCollectedData : ErrorableData, IBonusesCollectedData
    {
        public IPlayer User { get; private set; }
        public IEnumerable<IBonus> Bonuses { get; private set; }

        private const string UserKey = "user";
        private const string BonusesKey = "bonuses";

        public override void Read(IJSonObject input)
        {
            // Runs ahead of the null check below, so the base class receives input whatever it is.
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(UserKey))
                {
                    var player = new Player();
                    player.Read(input[UserKey]);
                    User = player;
                }

                if (input.Contains(BonusesKey))
                {
                    var bonuses = new List<IBonus>();

                    foreach (var jsonBonus in input[BonusesKey].ArrayItems)
                    {
                        // A null here means an unrecognised or typeless entry. For example, three
                        // items with one unknown type give a list of two.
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

                    // Null when "bonuses" is absent, but an empty list when the key is present and
                    // every entry was dropped.
                    Bonuses = bonuses;
                }
            }
        }
    }
}
