/*
 * Registers a debug command that waits three seconds in a coroutine and then publishes a made-up
 * jackpot win through this object's router, so anything listening for an IJackpotWinInfoPush
 * reacts as it would to a real win. The push is built from three nested classes whose properties
 * return fixed values: a jackpot status with one tier, and win info marked as the current user and
 * as one to notify. The coroutine belongs to this MonoBehaviour, so destroying it or deactivating
 * its GameObject during the wait means nothing is published.
 */
using System.Collections;
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Debug.Commands
{
    public class SingleWinJackpotDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "SingleWinJackpot")]
        public void SingleWinJackpot()
        {
            // Returns straight away; the push is published later by the coroutine.
            StartCoroutine(Simulate());
        }

        IEnumerator Simulate()
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the wait never ends
            // and nothing is published.
            yield return new WaitForSeconds(3);
            // Each run builds new fake objects; the status and win info are passed in and returned
            // unchanged by the push.
            var data = new FakeJackpotWinInfoPush(new FakeJackpotStatus(), new FakeJackpotWinInfo());
            // The explicit type argument publishes the object as IJackpotWinInfoPush rather than
            // as the nested fake class. Router needs a DataRouterComponent on this object or one
            // of its children.
            Router.Publish<IJackpotWinInfoPush>(data);
        }

        /// <summary>
        /// Jackpot status with fixed numbers: value 111, starting fund 999, template 2, not
        /// scalable, no timestamp.
        /// </summary>
        class FakeJackpotStatus : IJackpotStatus
        {
            public ICollection<IJackpotTierStatus> JackpotTierStatuses
            {
                get
                {
                    // A new one-element array is built on every read, so two reads return
                    // different collections that each hold one new tier.
                    return new IJackpotTierStatus[] { new FakeJackpotTierStatus() };
                }
            }

            public long StartingFund
            {
                get
                {
                    return 999;
                }
            }

            public int TemplateId
            {
                get
                {
                    return 2;
                }
            }

            public long Value
            {
                get
                {
                    return 111;
                }
            }

            public bool IsScalable { get { return false; } }
            public System.DateTime? Timestamp { get { return null; } }
        }

        /// <summary>
        /// Push that carries the status and win info given to its constructor.
        /// </summary>
        class FakeJackpotWinInfoPush : IJackpotWinInfoPush
        {
            private IJackpotStatus _jackpot;
            private IJackpotWinInfo _winInfo;

            public FakeJackpotWinInfoPush(IJackpotStatus status, IJackpotWinInfo winInfo)
            {
                _jackpot = status;
                _winInfo = winInfo;
            }
            public IJackpotStatus Jackpot
            {
                get
                {
                    return _jackpot;
                }
            }

            public System.DateTime Timestamp
            {
                get
                {
                    // Read again on every access, so the timestamp is the local time of the read,
                    // not of the publish.
                    return System.DateTime.Now;
                }
            }

            public IJackpotWinInfo WinInfo
            {
                get
                {
                    return _winInfo;
                }
            }
        }

        /// <summary>
        /// Win info for the current user with notification on, value 100, template 1, game 1,
        /// position 0 and placeholder name and image text.
        /// </summary>
        class FakeJackpotWinInfo : IJackpotWinInfo
        {
            public string Image
            {
                get
                {
                    return "XXXimageXXX";
                }
            }

            public bool IsCurrentUser
            {
                get
                {
                    return true;
                }
            }

            public string Name
            {
                get
                {
                    return "XXXnameXXX";
                }
            }

            public int Position
            {
                get
                {
                    return 0;
                }
            }

            public bool ShouldNotify
            {
                get
                {
                    return true;
                }
            }

            public long Value
            {
                get
                {
                    return 100;
                }
            }

            public int TemplateId
            {
                get
                {
                    return 1;
                }
            }

            public string PlatformAccountId
            {
                get
                {
                    return "1";
                }
            }

            public int GameId
            {
                get
                {
                    return 1;
                }
            }

            public long? Multiplier { get { return null; } }
            public JackpotDisplayType DisplayType { get { return JackpotDisplayType.Normal; } }
            /// <summary>
            /// Returns Name, so the profile name and the name always match.
            /// </summary>
            public string ProfileName { get { return Name; } }
            public IBadge Badge { get { return null; } }
            public float? ScalableMultiplier { get { return null; } }
            public int? AvatarId { get { return null; } }
        }

        /// <summary>
        /// One qualified tier with an empty name, position 0, value 222 and starting fund 888.
        /// </summary>
        class FakeJackpotTierStatus : IJackpotTierStatus
        {
            public string TierName
            {
                get
                {
                    return string.Empty;
                }
            }

            public bool IsQualified
            {
                get
                {
                    return true;
                }
            }

            public int Position
            {
                get
                {
                    return 0;
                }
            }

            public long StartingFund
            {
                get
                {
                    return 888;
                }
            }

            public long Value
            {
                get
                {
                    return 222;
                }
            }
        }
    }
}
