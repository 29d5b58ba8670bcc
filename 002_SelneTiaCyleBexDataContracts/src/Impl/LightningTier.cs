/*
 * Reads a lightning tier: id, name, starting threshold and badge are optional, while the milestone
 * list is required. The badge goes through Json.ToObject and stays null when absent. Each
 * milestone is constructed and filled by LightningMilestone.Read.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LightningTier : ILightningTier
    {
        private const string IdKey = "id";
        private const string NameKey = "name";
        private const string FromKey = "from";
        private const string BadgeKey = "badge";

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int From { get; private set; }
        public IBadge Badge { get; private set; }
        public IEnumerable<ILightningMilestone> Milestones { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].Int32Value;
            }

            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }

            if (input.Contains(FromKey))
            {
                From = input[FromKey].Int32Value;
            }

            if (input.Contains(BadgeKey))
            {
                Badge = Json.ToObject<Badge>(input[BadgeKey]);
            }

            // Milestones is always assigned a list, which is empty for an empty array. The
            // "milestones" key is read without a Contains check, so it must be present.
            var milestones = new List<ILightningMilestone>();

            foreach (var item in input["milestones"].ArrayItems)
            {
                var milestone = new LightningMilestone();
                milestone.Read(item);
                milestones.Add(milestone);
            }

            Milestones = milestones;
        }
    }
}
