/*
 * Reads the quests array of a JSON object, turning each element into a Quest with Json.ToObject.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class QuestsData : IQuestsData, IJSonReadable
    {
        private const string QuestsKey = "quests";

        public IEnumerable<IQuest> Quests { get; private set; }
        
        public void Read(IJSonObject input)
        {
            // Without an array under quests, Read returns at once and Quests stays null. An empty
            // array gives an empty sequence.
            if (!input.Contains(QuestsKey) || !input[QuestsKey].IsArray)
                return;
            List<IQuest> quests = new List<IQuest>();
            foreach (IJSonObject questData in input[QuestsKey].ArrayItems)
                quests.Add(Json.ToObject<Quest>(questData));
            Quests = quests;
        }
    }
}
