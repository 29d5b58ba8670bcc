using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Rewards {


	internal static class Extensions {

		/// <summary>
		/// Hash of the empty string, since a null source appends nothing. Every reward's channel
		/// set includes it, so a listener here hears all rewards.
		/// </summary>
		private static readonly int BroadcastChannel = CreateChannel((RewardSource?)null);

		/// <summary>
		/// Determines whether this uncollected reward is from a reward source.
		/// </summary>
		/// <param name="self">The RewardSource.</param>
		/// <param name="reward">The uncollected reward.</param>
		/// <returns>Whether the uncollected reward is from the reward source.</returns>
		public static bool IsFrom (this RewardSource? self, IUncollectedReward reward) {
			// A null source matches every reward. With a type but an empty or null Id, only the
			// type is compared, so the source covers all rewards of that type.
			if (!self.HasValue) { return true; }
			bool areSame = self.Value.Type == reward.Source;
			if (string.IsNullOrEmpty(self.Value.Id)) { return areSame; }
			return areSame && self.Value.Id == reward.LinkedId;
		}

		/// <summary>
		/// Creates the channel id.
		/// </summary>
		/// <param name="self">The RewardSource.</param>
		/// <returns>The hash of the channel string</returns>
		public static int CreateChannel (this RewardSource? self) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (self.HasValue) {
				// The format is "Type-Id", matching the non-nullable overload below, so a source
				// hashes to the same channel either way.
				builder.AppendFormat("{0}-{1}", self.Value.Type, self.Value.Id);
			}
			// string.GetHashCode is not guaranteed stable across processes or runtimes, so these
			// ids must not be persisted or sent elsewhere.
			return builder.ToString().GetHashCode();
		}

		/// <summary>
		/// Creates the channel id.
		/// </summary>
		/// <param name="self">The RewardSource.</param>
		/// <returns>The hash of the channel string</returns>
		public static int CreateChannel(this RewardSource self) {
			return string.Format("{0}-{1}", self.Type, self.Id).GetHashCode();
		}

		/// <summary>
		/// Returns the possible ChannelIds that broadcasts can end up
		/// going to.  Results are unordered and may not be in the same order
		/// each call.
		/// </summary>
		/// <param name="self">The UncollectedReward</param>
		/// <returns>Enumerable of ChannelIds</returns>
		public static IEnumerable<int> CreateChannels(this IUncollectedReward self) {
			// A reward can reach three channels: broadcast, its source type with an empty Id
			// ("Type-"), and its type with its linked id. The HashSet drops collisions, for
			// example when LinkedId is empty and the last two hash alike.
			RewardSource? appChannel = new RewardSource() { Type = self.Source };
			RewardSource? sourceChannel = new RewardSource() {
				Type = self.Source,
				Id = self.LinkedId
			};
			return new HashSet<int> {
				BroadcastChannel,
				CreateChannel(appChannel),
				CreateChannel(sourceChannel)
			};
		}
	}
}
