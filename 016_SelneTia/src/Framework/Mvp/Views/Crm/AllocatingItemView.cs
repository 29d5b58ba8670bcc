/*
 * View for AllocatingItemPresenter with no behaviour beyond the base view.
 */
using UnityEngine.Scripting;
using SelneTia.Framework.Mvp.Presenters.Crm;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class AllocatingItemView : ViewBehaviour<AllocatingItemPresenter>
    {
        public AllocatingItemView() { }
    }
}
