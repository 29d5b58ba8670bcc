/*
 * Immutable payload that gives a set view the set, its asset collection and the ids of the items
 * to reveal.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public sealed class SetViewPayload : ISetViewPayload
    {
        private readonly ISet _set;
        private readonly ISetAssetCollection _setAssetCollection;
        /// <summary>
        /// Stored as given rather than copied, so a lazy sequence is evaluated when read and
        /// reflects its source at that time.
        /// </summary>
        private readonly IEnumerable<int> _itemsToReveal;

        public SetViewPayload(ISet set, ISetAssetCollection assetCollection, IEnumerable<int> itemsToReveal)
        {
            _set = set;
            _setAssetCollection = assetCollection;
            _itemsToReveal = itemsToReveal;
        }

        public ISet Set
        {
            get
            {
                return _set;
            }
        }

        public ISetAssetCollection SetAssetCollection
        {
            get
            {
                return _setAssetCollection;
            }
        }

        public IEnumerable<int> ItemsToReveal
        {
            get
            {
                return _itemsToReveal;
            }
        }
    }
}
