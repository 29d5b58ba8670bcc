/*
 * Binds the generic multi-option CRM view to its presenter, with a sequence of
 * TargetActionEndLocationTuple values as the option data; it adds no behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using SelneTia.Framework.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public class CrmImageMultipleTargetsView : GenericCrmMultipleOptionsView<CrmImageMultipleTargetsPresenter, IEnumerable<TargetActionEndLocationTuple>>
    {
    }
}
