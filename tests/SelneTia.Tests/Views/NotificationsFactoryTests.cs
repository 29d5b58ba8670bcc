/*
 * Checks that another player's pushed bonus win becomes a notification banner. The constructor
 * clears engine and process statics and registers a Locale text asset holding the banner texts. It
 * then builds a locator whose error and locale models share a data router from a CoreTech child
 * object. The test deserialises a push and has the factory build a banner from a prefab. It checks
 * the banner's texts and values, then shows the banner under a container and destroys it.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory;
using SelneTia.Tests.Framework;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using ErrorModel = SelneTia.Framework.Mvp.Models.Messages.ErrorModel;

namespace SelneTia.Tests.Views
{
	/// <summary>
	/// The lobby's win banners: another player's bonus win, pushed by the server, becomes a banner
	/// built by the notifications factory with the texts of the locale model the locator makes.
	/// </summary>
	[Collection("Engine")]
	public class NotificationsFactoryTests : IDisposable
	{
		private class Locator : ApplicationModelLocator
		{
			/// <summary>
			/// The ErrorModel is built first because the LocaleModel takes it along with the shared
			/// router wrapper.
			/// </summary>
			protected override void CreateModels()
			{
				var dataRouter = new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>());
				var errorModel = new ErrorModel(this, dataRouter);
				AddModel(errorModel);
				AddModel(new LocaleModel(this, dataRouter, errorModel));
			}
		}

		private readonly Locator _locator;

		public NotificationsFactoryTests()
		{
			ProcessStatics.Forget();
			Engine.Reset();
			// The banner texts come from these keys: NOTIFICATION_MESSAGE's {0} takes the bonus
			// name, so the test expects "won the Daily Reward".
			Engine.AddResource("Locale", new TextAsset(
				"NOTIFICATION_MESSAGE=won the {0}\nNOTIFICATION_PREPOSITION=in\nNOTIFICATION_BONUS=the lobby\nNOTIFICATIONS_DAILY_REWARD_BONUS_NAME=Daily Reward\n"));
			_locator = new GameObject("Models").AddComponent<Locator>();
			_locator.SetCoreTechContext(Statics.NoContext);
			// The locator is given no context; its data router sits on a CoreTech child added
			// under it.
			var coreTech = new GameObject("CoreTech");
			coreTech.transform.SetParent(_locator.transform);
			coreTech.AddComponent<DataRouterComponent>();
		}

		public void Dispose()
		{
			// The models leave the router's static subscriptions only when their locator is destroyed.
			UnityEngine.Object.DestroyImmediate(_locator.gameObject);
			// Engine state and statics are cleared only after the locator is gone.
			Engine.Reset();
			ProcessStatics.Forget();
		}

		[Fact]
		public void ABonusWinBecomesAHiddenBannerNamingThePlayerPrizeAndBonus_ShownUnderItsContainer()
		{
			ParseException ex;
			// One coins prize of value 100, multiplied to 250; the banner is expected to show 250,
			// and daily_reward_bonus to name the Daily Reward.
			var push = Factory<IRewardBonusInfoNotification>.Deserialize(
				"{\"win_info\": {\"bonus_type\": \"daily_reward_bonus\", \"prizes\": [{\"type\": \"coins\", \"value\": 100, \"multiplied_value\": 250}], \"user\": {\"name\": \"Ann\", \"image\": \"\"}}}", out ex);
			// On failure, the parse exception's text becomes the assertion message.
			Assert.True(ex == null, ex == null ? null : ex.ToString());
			var bannerPrefab = new GameObject("BonusBanner");
			// Only the locale model and the bonus prefab are supplied; the other dependencies are
			// null.
			var factory = new NotificationsFactory(null, _locator.Get<LocaleModel>(), new NotificationPrefabs { BonusNotificationPrefab = bannerPrefab }, null);

			Notification banner = null;
			// The next line asserts without waiting, so the factory's promise must already be
			// resolved when Then is attached.
			factory.CreateBonusNotification(push.WinInfo).Then(notification => banner = notification);

			// No picture to fetch: the banner comes at once, a hidden copy of the prefab, without image.
			Assert.NotNull(banner);
			Assert.NotSame(bannerPrefab, banner.Prefab);
			Assert.False(banner.Prefab.activeSelf);
			Assert.Null(banner.Image);
			Assert.Equal("Ann", banner.Details.PlayerName);
			Assert.Equal(250, banner.Details.Value);
			Assert.Equal("won the Daily Reward", banner.Details.JackpotMessage);
			Assert.Equal("in", banner.Details.Preposition);
			Assert.Equal("the lobby", banner.Details.GameName);

			// An empty object whose transform serves as the container the banner is shown under.
			var container = new GameObject("Notifications").transform;
			bool destroyed = false;
			banner.Destroyed += () => destroyed = true;
			// Create activates the hidden copy and parents it under the container.
			banner.Create(container);
			Assert.True(banner.Prefab.activeSelf);
			Assert.Same(container, banner.Prefab.transform.parent);
			// Destroy must raise Destroyed, which sets the flag checked next.
			banner.Destroy();
			Assert.True(destroyed);
		}
	}
}
