/*
 * Keeps, per season, the set of tutorial types the player has already seen, stored as integers in
 * a serializable list under a key built from the class name. The optional season id goes to the
 * base class. IsTutorialSeen answers from the list, and RegisterTutorialSeen adds a type and calls
 * Save only when it is new.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Data;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Collectables.Impl
{
    [System.Serializable]
    public class CollectablesTutorialStateStore : BaseSeasonVersionedSerializableData, ICollectablesTutorialStateStore
    {
        /// <summary>
        /// Enum values are stored as ints so the list can be serialized; RegisterTutorialSeen keeps
        /// duplicates out.
        /// </summary>
        [SerializeField] private List<int> _tutorialsSeen = new List<int>();

        public CollectablesTutorialStateStore(int? seasonId = null) : base(seasonId)
        {
        }

        /// <summary>
        /// The key is the unqualified type name, "CollectablesTutorialStateStore", unlike
        /// SetTooltipShownStore, which uses the full name.
        /// </summary>
        private static string PrefsKey { get { return typeof(CollectablesTutorialStateStore).Name; } }

        protected override string DefaultStoreKey { get { return PrefsKey; } }

        protected override void ResetData()
        {
            _tutorialsSeen.Clear();
        }

        public bool IsTutorialSeen(TutorialType tutorialType)
        {
            return _tutorialsSeen.Contains((int)tutorialType);
        }

        public void RegisterTutorialSeen(TutorialType tutorialType)
        {
            // Save runs only when the list actually changes, so repeated registrations of the same
            // type do nothing.
            if (!_tutorialsSeen.Contains((int)tutorialType))
            {
                _tutorialsSeen.Add((int)tutorialType);
                Save();
            }
        }
    }
}
