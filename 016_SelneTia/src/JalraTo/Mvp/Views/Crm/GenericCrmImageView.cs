/*
 * Gives the generic CRM image view a non-generic form bound to GenericCrmPresenter, with no
 * members of its own.
 */
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public class GenericCrmImageView : GenericCrmImageView<GenericCrmPresenter>
    {

    }
}
