/*
 * Holds at most one CRM item received from the CrmComponent on this GameObject and exposes it to
 * views through a bindable property. Once the Router delivers IInitData, Start subscribes
 * OnCrmHandler to each pairing of the two image delivery methods with ten target types. The
 * handler closes and drops catalog items with too many products and otherwise replaces the current
 * item. Callers report Shown, Clicked and Closed through this model, which forwards them to the
 * item, and CloseCrm also clears it. The Has… properties guard the target and end-location
 * getters, which assume an item is present.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.CyleBex.Integration.Crm;
using UnityEngine;

#endregion

namespace SelneTia.Framework.Mvp.Models
{
	[RequireComponent(typeof (CrmComponent))]
	public class CrmModel : ModelBehaviour, IModel
	{
		#region Fields
		private CrmComponent _crmComponent;

		private readonly MutableBindableProperty<ICrmItem> _crm = new MutableBindableProperty<ICrmItem>();
		#endregion

		#region Properties

		/// <summary>
		/// Looks up the component on first use and caches it; RequireComponent keeps one on this
		/// GameObject.
		/// </summary>
		private CrmComponent CrmApi
		{
			get
			{
				if (_crmComponent == null)
				{
					_crmComponent = this.GetComponent<CrmComponent>();
				}
				return _crmComponent;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return CrmApi.IsEnabled;
			}
			set
			{
				CrmApi.IsEnabled = value;
			}
		}

		public bool IsQueueEnabled
		{
			get
			{
				return CrmApi.IsQueueEnabled;
			}
			set
			{
				CrmApi.IsQueueEnabled = value;
			}
		}

		public bool IsBannersCollectionEnabled
		{
			get
			{
				return CrmApi.IsBannersCollectionEnabled;
			}
			set
			{
				CrmApi.IsBannersCollectionEnabled = value;
			}
		}

		public bool IsTilesCollectionEnabled
		{
			get
			{
				return CrmApi.IsTilesCollectionEnabled;
			}
			set
			{
				CrmApi.IsTilesCollectionEnabled = value;
			}
		}

		public BindableProperty<ICrmItem> Crm
		{
			get
			{
				return _crm;
			}
		}
		#endregion
		#region UnityMonoBehaviour
		private void OnEnable()
		{
			// Each enable turns the CRM API off, and nothing in this class turns it back on, so a
			// caller must set IsEnabled.
			IsEnabled = false;
		}
		#endregion

		public IPromise ClickCrm(IDictionary<string, string> data = null)
		{
			// With no item held, returns a promise that has already failed instead of throwing, so
			// callers handle both cases through the promise.
			IPromise promise = null;
			if (_crm.Value != null)
			{
				promise = _crm.Value.Clicked(data);
			}
			else
			{
				promise = new Promise();
				promise.ReportFail(new Exception("There isn't any CRM pending"));
			}
			return promise;
		}

		public IPromise ShownCrm()
		{
			IPromise promise = null;
			if (_crm.Value != null)
			{
				promise = _crm.Value.Shown();
			}
			else
			{
				promise = new Promise();
				promise.ReportFail(new Exception("There isn't any CRM pending"));
			}
			return promise;
		}

		public IPromise CloseCrm()
		{
			IPromise promise = null;
			if (_crm.Value != null)
			{
				promise = _crm.Value.Closed();
				// Cleared right after Closed is called, without waiting for the returned promise.
				ClearCrm();
			}
			else
			{
				promise = new Promise();
				promise.ReportFail(new Exception("There isn't any CRM pending"));
			}
			return promise;
		}

		public void ClearCrm()
		{
			_crm.Value = null;
		}

		private void Start()
		{
			Router.Subscribe<IInitData>(data =>
			{
				// Twenty registrations in all: each of ten target types with each of the two image
				// delivery methods, all sent to OnCrmHandler.
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmBlankTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmUrlTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmProductTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmCatalogTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmGameTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmGameCategoryTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmFacebookConnectTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmAllocatedItemTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmCoinsTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePopupDeliveryMethod, ICrmUserProvidedDetailTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmBlankTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmUrlTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmProductTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmCatalogTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmGameTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmGameCategoryTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmFacebookConnectTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmAllocatedItemTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmCoinsTarget>(OnCrmHandler);
				CrmApi.Subscribe<ICrmImagePromotionCodeDeliveryMethod, ICrmUserProvidedDetailTarget>(OnCrmHandler);
			});
		}

		private void OnCrmHandler(ICrmItem crm)
		{
			if (!CheckIfCrmIsValid(crm)) return;

			MemoryStream stream;
			// The image stream at index 0 is only logged; the item is stored whether or not a
			// stream is found.
			if (crm.Assets.TryGetStream<MemoryStream>(0, out stream))
			{
				Log.Debug(this, "Crm image stream length: " + stream.Length);
			}
			else
			{
				Log.Warn(this, "Crm image stream is empty");
			}
			_crm.Value = crm;
		}

		public bool HasValidCrm
		{
			get
			{
				// Checked left to right, so GetCurrentCrmTarget never runs on a null item or
				// delivery method.
				return _crm.Value != null && _crm.Value.DeliveryMethod != null && GetCurrentCrmTarget() != null;
			}
		}

		public bool HasPendingCrm
		{
			get
			{
				return HasValidCrm && _crm.Value.IsShown;
			}
		}

		public bool HasValidEndLocation
		{
			get
			{
				return HasValidCrm && GetCurrentCrmTarget().EndLocation != null && GetCurrentCrmTarget().EndLocation.Type != CrmEndLocationType.Unknown;
			}
		}

		public ICrmTarget GetCurrentCrmTarget()
		{
			// Dereferences the item and its delivery method without checks; call it only when
			// HasValidCrm is true.
			return _crm.Value.DeliveryMethod.Target;
		}

		public TTarget GetCurrentCrmTarget<TTarget>() where TTarget : ICrmTarget
		{
			// Throws InvalidCastException when the current target is not a TTarget.
			return (TTarget)GetCurrentCrmTarget();
		}

		public ICrmEndLocation GetCurrentCrmEndLocation()
		{
			return GetCurrentCrmTarget().EndLocation;
		}

		public TEndLocation GetCurrentCrmEndLocation<TEndLocation>() where TEndLocation : ICrmEndLocation
		{
			return (TEndLocation)GetCurrentCrmEndLocation();
		}

		private bool CheckIfCrmIsValid(ICrmItem crm)
		{
			if (crm.DeliveryMethod.Target is ICrmCatalogTarget)
			{
				var catalogTarget = crm.DeliveryMethod.Target as ICrmCatalogTarget;
				// A catalog target whose first catalog holds more than three products is closed at
				// once and never stored; four products fail, three pass.
				if (catalogTarget.Catalogs.First().Products.Count() > 3)
				{
					crm.Closed();
					return false;
				}
			}
			return true;
		}
	}
}
