/*
 * Simulates a jackpot win. After a three-second wait on the shared coroutine scheduler, it
 * publishes a push on the core router built from private fakes: a jackpot status holding one tier,
 * and win info. The fakes return fixed constants, apart from a few values that are null or the
 * current time. They keep no state except the two references the push is built with.
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using SelneTia.CyleBex.DataContracts;

    using Framework.Debugging;
    using Framework.Utilities;

    using Selderen.CommandHandlerSystem;

    using UnityEngine;

    using Utilities.CoroutineScheduler;

    public class SingleWinJackpotDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Jackpots", Description = "SingleWinJackpot")]
        public void SingleWinJackpot()
        {
            // The command returns at once; the coroutine publishes the push later.
            SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine(this.Simulate());
        }

        private IEnumerator Simulate()
        {
            yield return new WaitForSeconds(3.0f);

            // The status and win info are new instances on every run; the push only stores these
            // two references.
            var data = new FakeJackpotWinInfoPush(new FakeJackpotStatus(), new FakeJackpotWinInfo());

            // Published with IJackpotWinInfoPush as the type argument rather than the fake's own
            // type.
            this.GetCoreTechContext().Router.Publish<IJackpotWinInfoPush>(data);
        }

        private class FakeJackpotStatus : IJackpotStatus
        {
            public ICollection<IJackpotTierStatus> JackpotTierStatuses
            {
                get
                {
                    // Builds a new one-element array on every read, so two reads return different
                    // arrays holding different tier instances.
                    var data = new IJackpotTierStatus[]
                               {
                                  new FakeJackpotTierStatus() 
                               };

                    return data;
                }
            }

            public long StartingFund { get { return 999; } }

            public int TemplateId { get { return 2; } }

            public long Value { get { return 111; } }

            public bool IsScalable { get { return false; } }

            public DateTime? Timestamp { get { return DateTime.Now; } }
        }

        private class FakeJackpotWinInfoPush : IJackpotWinInfoPush
        {
            private IJackpotStatus _jackpot;

            private IJackpotWinInfo _winInfo;

            public FakeJackpotWinInfoPush(IJackpotStatus status, IJackpotWinInfo winInfo)
            {
                this._jackpot = status;
                this._winInfo = winInfo;
            }

            public IJackpotStatus Jackpot { get { return this._jackpot; } }
            public DateTime Timestamp { get { return DateTime.Now; } }
            public IJackpotWinInfo WinInfo { get { return this._winInfo; } }
        }

        /// <summary>
        /// Win details for the current user at position 0, with value 100 and display type Normal.
        /// </summary>
        private class FakeJackpotWinInfo : IJackpotWinInfo
        {
            public JackpotDisplayType DisplayType
            {
                get
                {
                    return JackpotDisplayType.Normal;
                }
            }

            public string ProfileName
            {
                get
                {
                    return "Set Me";
                }
            }

            /// <summary>
            /// Badge and ScalableMultiplier are the only members here that return null; the
            /// nullable AvatarId and Multiplier both return 1.
            /// </summary>
            public IBadge Badge { get { return null; } }
            public float? ScalableMultiplier { get { return null; } }
            public int? AvatarId { get { return 1; } }
            public long? Multiplier { get { return 1; } }
            public string Image { get { return "XXXimageXXX"; } }
            public bool IsCurrentUser { get { return true; } }
            public string Name { get { return "XXXnameXXX"; } }
            public int Position { get { return 0; } }
            public bool ShouldNotify { get { return true; } }
            public long Value { get { return 100; } }
            public int TemplateId { get { return 1; } }
            public string PlatformAccountId { get { return "1"; } }
            public int GameId { get { return 1; } }
        }

        /// <summary>
        /// The single tier: empty name, qualified, position 0, with a starting fund and value that
        /// differ from the status's 999 and 111.
        /// </summary>
        private class FakeJackpotTierStatus : IJackpotTierStatus
        {
            public string TierName { get { return string.Empty; } }
            public bool IsQualified { get { return true; } }
            public int Position { get { return 0; } }
            public long StartingFund { get { return 888; } }
            public long Value { get { return 222; } }
            public bool IsScalable { get { return false; } }
        }
    }
}
