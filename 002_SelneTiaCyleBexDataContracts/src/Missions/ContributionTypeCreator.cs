/*
 * Maps a contribution type string from mission JSON onto ContributionType, matching exactly and
 * case-sensitively; any other value, including null, yields Unknown.
 */
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    internal static class ContributionTypeCreator
    {
        public static ContributionType Create(string contributionTypeString)
        {
            switch (contributionTypeString)
            {
                case "individual": return ContributionType.Individual;
                case "group": return ContributionType.Group;
                default:
                    return ContributionType.Unknown;
            }
        }
    }
}
