/*
 * Records which collectable sets have already had their tooltip shown, keeping set ids in a
 * serializable list. Callers check with IsSetTooltipShown and mark with RegisterTooltipShown, and
 * only a newly added id triggers Save.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Data;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Collectables.Impl
{
    [System.Serializable]
    internal sealed class SetTooltipShownStore : BaseSeasonVersionedSerializableData, ISetTooltipShownStore
    {
        [SerializeField] private List<int> _setIds = new List<int>();

        public SetTooltipShownStore(int? seasonId = null) : base(seasonId)
        {
        }

        /// <summary>
        /// ToString on a Type gives the namespace-qualified name, so this key differs in form from
        /// the tutorial store's.
        /// </summary>
        private static string PrefsKey { get { return typeof(SetTooltipShownStore).ToString(); } }

        protected override string DefaultStoreKey { get { return PrefsKey; } }

        protected override void ResetData()
        {
            _setIds.Clear();
        }

        public bool IsSetTooltipShown(ISet set)
        {
            // The set must not be null, because its Id is read directly.
            return _setIds.Contains(set.Id);
        }

        public void RegisterTooltipShown(ISet set)
        {
            if (!IsSetTooltipShown(set))
            {
                _setIds.Add(set.Id);
                Save();
            }
        }
    }
}
