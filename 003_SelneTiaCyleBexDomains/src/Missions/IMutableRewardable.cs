/*
 * Adds writes to IRewardable: one Update for uncollected reward records, one for reward templates,
 * and Collect for rewards taken. Unlike the other mutable mission interfaces, it is public.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions {
	public interface IMutableRewardable : IRewardable {
		void Update(System.Collections.Generic.IEnumerable<IUncollectedReward> rewards);

		void Update(System.Collections.Generic.IEnumerable<IReward> rewardTemplates);

		void Collect(System.Collections.Generic.IEnumerable<IReward> rewards);
	}
}
