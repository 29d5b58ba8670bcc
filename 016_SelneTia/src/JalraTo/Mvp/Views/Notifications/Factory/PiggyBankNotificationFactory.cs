/*
 * Builds a piggy bank notification. The model's current progress state picks one of four tiered
 * prefabs, and the base helper checks it and supplies the view and promise. The view's body text
 * is then filled with a translated message holding the given percentage, and the wrapped prefab is
 * dispatched through the promise. Dispatch happens before the promise is returned, so on success
 * the caller receives a promise that has already been dispatched.
 */
using SelneTia.Cashman.Models.PiggyBank;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils;
using TMPro;

using UnityEngine;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
	public class PiggyBankNotificationFactory : AbstractNotificationFactoryHelper, IPiggyBankNotificationFactory
	{
		public PiggyBankNotificationFactory(IModelLocator modelLocator, NotificationPrefabs prefabs)
			: base(modelLocator, prefabs)
		{
		}

		protected ICashmanPiggyBankModel PiggyBankModel
		{
			// Looked up from the locator on every access rather than cached.
			get { return Locator.Get<ICashmanPiggyBankModel>(); }
		}

		public IPromise<Notification> CreatePiggyBankNotification(string currentPercentageBalance)
		{
			IPromise<Notification> piggyBankNotificationPromise;
			GameObject piggyBankNotificationPrefab;
			NotificationView piggyBankNotificationView;
			// If the helper reports the prefab invalid, the promise it produced is returned
			// without setting text or dispatching.
			if (!IsNotificationPrefabValid(out piggyBankNotificationPromise,
				out piggyBankNotificationPrefab,
				out piggyBankNotificationView,
				GetPiggyBankNotificationPrefab(PiggyBankModel.PiggyBankState.Value)))
			{
				return piggyBankNotificationPromise;
			}

			var notificationBody = new NotificationDetailsBody(GetNotificationMessage(currentPercentageBalance));
			piggyBankNotificationView.BodyText.text = notificationBody.GetBodyText();

			var notification = new Notification(piggyBankNotificationPrefab);
			SetNotificationViewData(notification);

			piggyBankNotificationPromise.Dispatch(notification);

			return piggyBankNotificationPromise;
		}

		private GameObject GetPiggyBankNotificationPrefab(PiggyBankProgressState piggyBankState)
		{
			GameObject piggyBankNotification;

			switch (piggyBankState)
			{
				case PiggyBankProgressState.State1:
					piggyBankNotification = Prefabs.PiggyBankNotification.PiggyBankNotificationBasic;
					break;
				case PiggyBankProgressState.State2:
					piggyBankNotification = Prefabs.PiggyBankNotification.PiggyBankNotificationBronze;
					break;
				case PiggyBankProgressState.State3:
					piggyBankNotification = Prefabs.PiggyBankNotification.PiggyBankNotificationSilver;
					break;
				case PiggyBankProgressState.State4:
					piggyBankNotification = Prefabs.PiggyBankNotification.PiggyBankNotificationGold;
					break;
				// Any state other than State1 to State4 yields null, which is still passed to the
				// validity check.
				default:
					piggyBankNotification = null;
					break;
			}

			return piggyBankNotification;
		}

		private string GetNotificationMessage(string currentPercentage)
		{
			// The given percentage string fills the translated template's placeholder;
			// string.Format throws if that template's placeholders are malformed.
			var message = string.Format(LocaleModel.Translate(TranslationKeys.NOTIFICATIONS_PIGGY_BANK.ToString()), currentPercentage);

			return message;
		}
	}
}
