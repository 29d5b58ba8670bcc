/*
 * Uses the generic image view unchanged with the URL presenter.
 */
using UnityEngine.Scripting;
using SelneTia.Framework.Mvp.Presenters.Crm;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageUrlView : GenericCrmImageView<CrmImageUrlPresenter>
    {
         
    }
}
