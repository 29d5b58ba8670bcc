/*
 * Public writable rewards side. It accepts uncollected rewards or reward templates through two
 * Update overloads, and has a Collect call for given rewards.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public interface IMutableRewardable : IRewardable
    {
        void Update(IEnumerable<IUncollectedReward> rewards);

        void Update(IEnumerable<IReward> rewardTemplates);

        void Collect(IEnumerable<IReward> rewards);
    }
}
