/*
 * Contract for one LiveOps item that combines what is displayed, the target action and the end
 * location, with a State of unknown, shown, clicked or closed. Clicked takes optional string data.
 * Closed takes an optional CrmAction that defaults to Unknown. A separate Triggered method comes
 * with the OnTriggered event.
 */
using System;
using System.Collections.Generic;

using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

using SelneTia.CyleBex.Domains.Crm;

namespace SelneTia.Framework.Mvp.Models.LiveOps
{
    public interface ILiveOpsItem
    {
        event Action<ILiveOpsItem> OnTriggered;
        
        ILiveOpsDisplayAction DisplayAction { get; }
        ILiveOpsTargetAction TargetAction { get; }
        ILiveOpsEndLocation EndLocation { get; }
        LiveOpsItemState State { get; }
        
        void Shown();
        void Clicked(IDictionary<string, string> data = null);
        void Closed(CrmAction crmAction = CrmAction.Unknown);
        void Triggered();
    }
}
