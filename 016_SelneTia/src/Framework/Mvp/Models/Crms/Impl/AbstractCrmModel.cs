/*
 * Base for models that receive CRM items from CoreTechContext.Crms and pass them to subclass
 * handlers. Initialize creates the shared CrmBuilder and subscribes to IInitData on the router.
 * Each init data message calls TrySubscribeToCrms, and the IsSubscribed flag makes sure only the
 * first of these calls SubscribeToCrms until the next unsubscribe. Reset and Dispose both call
 * TryUnsubscribeFromCrms, but only Dispose also drops the router subscription. Subclasses choose
 * their delivery methods in SubscribeToCrms through the generic helpers, which register one
 * handler across sixteen target interfaces.
 */
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Crms.Factories;
using SelneTia.Framework.Mvp.Models.LiveOps.Factories;

namespace SelneTia.Framework.Mvp.Models.Crms.Impl
{
	public abstract class AbstractCrmModel : Model
	{
		/// <summary>
		/// Set once by CreateBuilder; a value already assigned is kept, so a subclass can provide
		/// its own builder before Initialize runs.
		/// </summary>
		protected CrmBuilder Builder;

		/// <summary>
		/// Reached only through TrySubscribeToCrms, after IsSubscribed is set; implementations
		/// should register through the helpers below and undo the same registrations in
		/// UnsubscribeFromCrms.
		/// </summary>
		protected abstract void SubscribeToCrms();
		protected abstract void UnsubscribeFromCrms();

		/// <summary>
		/// Shared delegate for every delivery method and target pair passed to SubscribeToAll, so
		/// it must handle all sixteen target types.
		/// </summary>
		protected abstract void OnCrmHandler(ICrmItem crmItem);
		protected abstract void OnCrmRemovedHandler(ICrmItem crmItem);

		protected AbstractCrmModel()
		{
		}

		/// <summary>
		/// The builder is created before the IInitData subscription, so it exists by the time init
		/// data starts CRM subscriptions and items reach OnCrmHandler.
		/// </summary>
		protected override void Initialize()
		{
			CreateBuilder();

			CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
		}

		protected virtual void CreateBuilder()
		{
			if (Builder == null)
			{
				// Get<IGameModel>() is resolved here, at build time, so the game model must
				// already be available when Initialize runs; both game factories look games up
				// through its GetGame method.
				Builder = new CrmBuilder()
					.WithFactory(new CrmDisplayActionFactory())
					.WithFactory(new CrmTargetActionFactory().WithGameByIdFunc(Get<IGameModel>().GetGame))
					.WithFactory(new CrmEndLocationFactory().WithGameByIdFunc(Get<IGameModel>().GetGame));
			}
		}

		/// <summary>
		/// Only the CRM subscriptions are dropped; the IInitData subscription stays, so the next
		/// init data message subscribes again.
		/// </summary>
		public override void Reset()
		{
			TryUnsubscribeFromCrms();
		}

		/// <summary>
		/// Unlike Reset, the router subscription is removed too, so init data that arrives after
		/// disposal does not subscribe again.
		/// </summary>
		protected override void Dispose()
		{
			CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);

			TryUnsubscribeFromCrms();
		}

		/// <summary>
		/// Every IInitData message lands here; repeats are ignored while IsSubscribed is true.
		/// </summary>
		private void OnInitData(IInitData data)
		{
			TrySubscribeToCrms();
		}

		/// <summary>
		/// True from a successful TrySubscribeToCrms until the next TryUnsubscribeFromCrms; it
		/// stops handlers from being registered twice.
		/// </summary>
		protected bool IsSubscribed { get; private set; }

		private void TrySubscribeToCrms()
		{
			if (IsSubscribed == false)
			{
				// The flag is set before SubscribeToCrms runs, so an init data message raised
				// during subscription cannot start a second one.
				IsSubscribed = true;

				SubscribeToCrms();
			}
		}

		private void TryUnsubscribeFromCrms()
		{
			if (IsSubscribed)
			{
				// The flag is cleared only after UnsubscribeFromCrms returns; if that call throws,
				// IsSubscribed stays true.
				UnsubscribeFromCrms();

				IsSubscribed = false;
			}
		}

		/// <summary>
		/// Registers OnCrmHandler for sixteen target interfaces under one delivery method; for
		/// example, SubscribeToAll&lt;ICrmImagePopupDeliveryMethod&gt;() sends popup items with any
		/// of these targets to OnCrmHandler. UnsubscribeFromAll lists the same targets in the same
		/// order, and the two lists must stay in step or handlers stay registered.
		/// </summary>
		protected void SubscribeToAll<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
		{
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmBlankTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmUrlTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmProductTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmCatalogTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmGameTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmGameCategoryTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmFacebookConnectTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmAllocatedItemTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmCoinsTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmLoyaltyPointsTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmUserProvidedDetailTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmShopTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmMultipleTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmGameUiTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmCollectablesBoxTarget>(OnCrmHandler);
			CoreTechContext.Crms.Subscribe<TDeliveryMethod, ICrmDisplayAdTarget>(OnCrmHandler);
		}

		/// <summary>
		/// Removes exactly the sixteen registrations made by SubscribeToAll for the same delivery
		/// method.
		/// </summary>
		protected void UnsubscribeFromAll<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
		{
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmBlankTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmUrlTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmProductTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmCatalogTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmGameTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmGameCategoryTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmFacebookConnectTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmAllocatedItemTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmCoinsTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmLoyaltyPointsTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmUserProvidedDetailTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmShopTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmMultipleTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmGameUiTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmCollectablesBoxTarget>(OnCrmHandler);
			CoreTechContext.Crms.Unsubscribe<TDeliveryMethod, ICrmDisplayAdTarget>(OnCrmHandler);
		}

		/// <summary>
		/// Same sixteen targets, but for removal notifications, which go to OnCrmRemovedHandler.
		/// </summary>
		protected void SubscribeToRemovingAll<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
		{
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmBlankTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmUrlTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmProductTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmCatalogTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmGameTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmGameCategoryTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmFacebookConnectTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmAllocatedItemTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmCoinsTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmLoyaltyPointsTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmUserProvidedDetailTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmShopTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmMultipleTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmGameUiTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmCollectablesBoxTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.SubscribeToRemoving<TDeliveryMethod, ICrmDisplayAdTarget>(
				OnCrmRemovedHandler);
		}

		/// <summary>
		/// Mirrors SubscribeToRemovingAll target for target.
		/// </summary>
		protected void UnsubscribeFromRemovingAll<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
		{
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmBlankTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmUrlTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmProductTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmCatalogTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmGameTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmGameCategoryTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmFacebookConnectTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmAllocatedItemTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmCoinsTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmLoyaltyPointsTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmUserProvidedDetailTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmShopTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmMultipleTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmGameUiTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmCollectablesBoxTarget>(
				OnCrmRemovedHandler);
			CoreTechContext.Crms.UnsubscribeFromRemoving<TDeliveryMethod, ICrmDisplayAdTarget>(
				OnCrmRemovedHandler);
		}
	}
}
