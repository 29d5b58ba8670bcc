/*
 * Mirrors the banner item for tiles. It joins the store's tile collection on construction, follows
 * that collection's enabled flag and suspension, and logs shown and clicked under tile-specific
 * names. Remove takes it out of the collection, removes it from the manager only if it was shown,
 * logs a removed event when a logger exists, and disposes it.
 */
using System;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal class CrmTileItem : MultiActionCrmItem
    {
        private readonly ICrmCollection _tilesCollection;
        private const string TileClickedAction = "tile_clicked";
        private const string TileShownAction = "tile_shown";

        public CrmTileItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, ITime time, DateTime? shownTime) 
            : base(crm, manager, deliveryMethodType, targetType, time, false, shownTime)
        {
            _tilesCollection = manager.Store.TilesCollection;
            _tilesCollection.Add(this);
        }

        protected override bool IsEnabled
        {
            get
            {
                return _tilesCollection.IsEnabled; 
            }
        }

        protected override void Suspend()
        {
            _tilesCollection.Suspend(this);
        }

        protected override void Remove()
        {
            _tilesCollection.Remove(this);
            // A tile that was never shown is not passed to Manager.Remove.
            if (IsShown)
            {
                Manager.Remove(this);
            }

            if (Manager.ActionLogger != null)
            {
                Manager.ActionLogger.LogEvent(RemovedAction, OfferId);
            }

            // Dispose frees any downloaded assets. Its Closed transition is rejected because Apply
            // has already closed the item, so it has no further effect.
            Dispose();
        }

        /// <summary>
        /// For example, clicked is logged as tile_clicked, while closed or expired pass through
        /// unchanged.
        /// </summary>
        protected override string ModifyActionName(string actionName)
        {
            switch (actionName)
            {
                case ShownAction:
                    return TileShownAction;
                case ClickedAction: 
                    return TileClickedAction;
                default: 
                    return actionName;
            }
        }
    }
}
