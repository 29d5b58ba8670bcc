/*
 * A view typed to PaymentProcessingPresenter that adds no members of its own.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
	public class PaymentProcessingView : Mvp.Views.ViewBehaviour<PaymentProcessingPresenter>
	{
	}
}
