/*
 * Defines a field attribute for string identifier fields and a set of id strings used to register
 * and look up GameObjects.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class GameObjectIdentifierAttribute : PropertyAttribute {}

	public class GameObjectIdentifiers
    {
		/// <summary>
		/// This is a static field rather than a const. GameObjectIndentifier treats this value as
		/// "no id", so changing it changes which ids count as invalid.
		/// </summary>
		public static string None = "None";

        public const string MultiplierBarRewards = "Multiplier Bar (Rewards)";
        public const string MultiplierBarDailyWheel = "Multiplier Bar (Daily Wheel)";
        public const string Cashman = "Cashman";
        public const string Cashman3DModel = "Cashman3DModel";
        public const string SwipeHand3D = "SwipeHand3D";
        public const string CashmanRewardJackpotModel = "CashmanRewardJackpotModel";
        public const string JackpotBall = "JackpotBall";
        public const string CashmanRewardsJackpotUIAnimator = "CashmanRewardsJackpotUIAnimator";

        /// <summary>
        /// Lookups match on the string value, which is spelled differently from the constant's
        /// name, so use the constant instead of retyping the text.
        /// </summary>
        public const string CoinBurstWalletTarget = "CoinBurstWalletTaget";
        public const string BoxOpeningPrefab = "BoxOpeningPrefab";
        public const string BoxParticlesOpenFizz = "BoxParticlesOpenFizz";
        public const string BoxParticlesCapsuleContents = "BoxParticlesCapsuleContents";
	}
}
