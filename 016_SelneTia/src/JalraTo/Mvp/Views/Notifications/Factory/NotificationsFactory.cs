/*
 * Builds on-screen banners for jackpot wins, bonus rewards, jackpot qualification, disabled
 * jackpots and missions, each returned as a promise of a Notification. NotificationsFactory only
 * forwards each request to one of three sub-factories, all built from the same locale model,
 * prefab set and downloader. Every banner is an inactive clone of a configured prefab whose
 * INotificationView is given the Notification. Jackpot and bonus banners first fill a
 * NotificationDetails with localized text and then download an image, and a missing or failed
 * image still yields a banner. The other banners resolve at once with no text or image.
 */
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Locale;
using UnityEngine;
using UnityEngine.Networking;
using SelneTia.JalraTo.Mvp.Localization;
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    /// <summary>
    /// Keeps one instance of each sub-factory for its whole lifetime and adds no logic of its own
    /// beyond choosing which sub-factory handles each of its five Create methods.
    /// </summary>
    public class NotificationsFactory
    {
        private readonly JackpotNotificationFactory _jackpotNotificationFactory;
        private readonly BonusNotificationFactory _bonusNotificationFactory;
        private readonly MiscNotificationFactory _miscNotificationFactory;

        public NotificationsFactory(FacebookModel facebookModel, LocaleModel localeModel, NotificationPrefabs prefabs, DownloaderComponent downloader)
        {
            _jackpotNotificationFactory = new JackpotNotificationFactory(facebookModel, localeModel, prefabs, downloader);
            _bonusNotificationFactory = new BonusNotificationFactory(facebookModel, localeModel, prefabs, downloader);
            _miscNotificationFactory = new MiscNotificationFactory(facebookModel, localeModel, prefabs, downloader);
        }

        /// <summary>
        /// isHighRoller picks the high-limit or regular prefab set; a null win info or game comes
        /// back as a failed promise rather than an exception.
        /// </summary>
        public IPromise<Notification> CreateJackpotNotification(IWinInfoNotification winInfoNotification, bool isHighRoller, IGameConfiguration game)
        {
            return _jackpotNotificationFactory.CreateJackpotNotification(winInfoNotification, isHighRoller, game);
        }

        public IPromise<Notification> CreateBonusNotification(IRewardBonusWinInfo bonusNotificationInfo)
        {
            return _bonusNotificationFactory.CreateBonusNotification(bonusNotificationInfo);
        }

        public IPromise<Notification> CreateJackpotQualifyingNotification(bool isQualifying)
        {
            return _miscNotificationFactory.CreateJackpotQualifyingNotification(isQualifying);
        }

        public IPromise<Notification> CreateJackpotDisabledNotification()
        {
            return _miscNotificationFactory.CreateJackpotDisabledNotification();
        }

        public IPromise<Notification> CreateMissionNotification(bool isObjectiveCompleted)
        {
            return _miscNotificationFactory.CreateMissionNotification(isObjectiveCompleted);
        }
    }

    /// <summary>
    /// Shared plumbing for the sub-factories: the injected dependencies, prefab cloning, image
    /// download, and handing a finished Notification to its view.
    /// </summary>
    public class BaseNotificationFactory
    {
        protected readonly DownloaderComponent Downloader;
        protected readonly NotificationPrefabs Prefabs;
        protected readonly LocaleModel LocaleModel;
        protected readonly FacebookModel FacebookModel;

        public BaseNotificationFactory(FacebookModel facebookModel, LocaleModel localeModel, NotificationPrefabs prefabs, DownloaderComponent downloader)
        {
            FacebookModel = facebookModel;
            LocaleModel = localeModel;
            Prefabs = prefabs;
            Downloader = downloader;
        }

        /// <summary>
        /// This promise is only ever dispatched, never failed: both branches build the banner, and
        /// a failed download just leaves Image null. The view gets its data before dispatch, so
        /// listeners receive a banner whose text is already set.
        /// </summary>
        protected IPromise<Notification> GenerateNotification(GameObject prefab, string resource, NotificationDetails details)
        {
            IPromise<Notification> promise = new Promise<Notification>();
            LoadImage(resource).Then(
                (sprite) =>
                {
                    var tempNotif = new Notification(prefab, sprite, details);
                    SetNotificationViewData(tempNotif);
                    promise.Dispatch(tempNotif);
                }).Fail((error) =>
                {
                    var tempNotif = new Notification(prefab, null, details);
                    SetNotificationViewData(tempNotif);
                    promise.Dispatch(tempNotif);
                });

            return promise;
        }

        /// <summary>
        /// Downloads into a texture handler and wraps the whole texture in a Sprite. For example, a
        /// 128x64 texture becomes a sprite over Rect(0, 0, 128, 64), with its pivot at the
        /// bottom-left corner (Vector2.zero).
        /// </summary>
        protected IPromise<Sprite> LoadImage(string imageUrl)
        {
            IPromise<Sprite> result = new Promise<Sprite>();

            // A null or empty URL fails at once with a null error, which GenerateNotification
            // handles like any other failure by building a banner without an image.
            if (string.IsNullOrEmpty(imageUrl))
            {
                result.ReportFail(null);
                return result;
            }

            var handler = new DownloadHandlerTexture();
            var promise = Downloader.Download(imageUrl, handler);

            promise.Then(
                delegate(IDownload download)
                {
                    // The as-cast yields null if the download carries another handler type, and
                    // that case is reported as a failure instead of throwing.
                    var handlerTexture = download.Handler as DownloadHandlerTexture;
                    if (handlerTexture != null)
                    {
                        var texture = handlerTexture.texture;
                        result.Dispatch(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                            Vector2.zero));
                    }
                    else
                    {
                        result.ReportFail(new Exception("Unable to load image"));
                    }
                    // Clears the download promise's listeners once it has settled, on success and
                    // on failure alike, so these callbacks are not kept on it.
                    promise.RemoveAllListeners();
                })
                .Fail(delegate(Exception error)
                {
                    result.ReportFail(error);
                    promise.RemoveAllListeners();
                });
            return result;
        }

        /// <summary>
        /// Clones the asset so the shared template is not altered, and leaves the clone inactive
        /// until Notification.Create parents and activates it. An unassigned prefab slot throws
        /// here synchronously.
        /// </summary>
        protected GameObject InstantiatePrefab(GameObject source)
        {
            if (source == null)
            {
                throw new Exception("Unable to instanticate null prefab");
            }

            GameObject temp = GameObject.Instantiate(source);
            temp.SetActive(false);
            return temp;
        }

        protected void SetNotificationViewData(Notification notification)
        {
            // GetComponent searches only the clone's root GameObject, so a view on a child is not
            // found and the banner gets no data, only a debug log.
            var view = notification.Prefab.GetComponent<INotificationView>();

            if(view != null)
            {
                view.SetData(notification);
            }
            else
            {
                Log.Debug(this, "A notification was not able to find view");
            }
        }
    }

    public class BonusNotificationFactory : BaseNotificationFactory
    {
        /// <summary>
        /// Maps each bonus type to its display-name key; a BonusType missing from this table makes
        /// GetBonusName throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<BonusType, TranslationKeys> BONUS_NAME_TRANSLATION_KEYS = new Dictionary<BonusType, TranslationKeys>
        {
            { BonusType.UnknownBonus, TranslationKeys.NOTIFICATIONS_UNKNOWN_BONUS_NAME },
            { BonusType.CashbackBonus, TranslationKeys.NOTIFICATIONS_CASHBACK_BONUS_NAME },
            { BonusType.SpinWheelBonus, TranslationKeys.NOTIFICATIONS_SPIN_WHEEL_BONUS_NAME },
            { BonusType.DailyReturnBonus, TranslationKeys.NOTIFICATIONS_DAILY_RETURN_BONUS_NAME },
            { BonusType.TimeBonus, TranslationKeys.NOTIFICATIONS_TIME_BONUS_NAME },
            { BonusType.FriendsBonus, TranslationKeys.NOTIFICATIONS_FRIENDS_BONUS_NAME },
            { BonusType.FacebookConnectBonus, TranslationKeys.NOTIFICATIONS_FACAEBOOK_CONNECT_BONUS_NAME },
            { BonusType.FriendsReferralBonus, TranslationKeys.NOTIFICATIONS_REFERRAL_BONUS_NAME },
            { BonusType.LevelUpBonus, TranslationKeys.NOTIFICATIONS_LEVEL_UP_BONUS_NAME },
            { BonusType.InstantRewardBonus, TranslationKeys.NOTIFICATIONS_INSTANT_REWARD_BONUS_NAME },
            { BonusType.TurboRewardBonus, TranslationKeys.NOTIFICATIONS_TURBO_REWARD_BONUS_NAME },
            { BonusType.DailyRewardBonus, TranslationKeys.NOTIFICATIONS_DAILY_REWARD_BONUS_NAME },
            { BonusType.ManualOtherBonus, TranslationKeys.NOTIFICATIONS_OTHER_BONUS_NAME },
            { BonusType.ManualVipWeeklyBonus, TranslationKeys.NOTIFICATIONS_VIP_WEEKLY_BONUS_NAME },
            { BonusType.ManualVipDiscretionaryBonus, TranslationKeys.NOTIFICATIONS_VIP_DISCRETIONARY_BONUS_NAME }
        };

        public BonusNotificationFactory(FacebookModel facebookModel, LocaleModel localeModel, NotificationPrefabs prefabs, DownloaderComponent downloader) : base(facebookModel, localeModel,
            prefabs, downloader)
        {
        }

        /// <summary>
        /// Unlike the jackpot path, a null info throws instead of returning a failed promise. The
        /// details are built before the prefab is cloned, so a throw while building them leaves no
        /// stray clone.
        /// </summary>
        public IPromise<Notification> CreateBonusNotification(IRewardBonusWinInfo winInfo)
        {
            if (winInfo == null)
            {
                throw new Exception("Bonus win info can't be null");
            }

            NotificationDetails details = GetNotificationDetails(winInfo);
            GameObject bonusNotificationPrefab = InstantiatePrefab(Prefabs.BonusNotificationPrefab);

            return GenerateNotification(bonusNotificationPrefab, winInfo.User.Image, details);
        }

        /// <summary>
        /// Only the first prize's MultipliedValue is shown, and an empty Prizes sequence makes
        /// First() throw InvalidOperationException. The template's {0} receives the translated
        /// bonus name, for example the cashback name for CashbackBonus, while GameName is the fixed
        /// bonus label.
        /// </summary>
        NotificationDetails GetNotificationDetails(IRewardBonusWinInfo winInfo)
        {
             var temp = new NotificationDetails
             {
                    PlayerName = winInfo.User.Name,
                    Value = winInfo.Prizes.First().MultipliedValue,
                    JackpotMessage = string.Format(LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_MESSAGE.ToString()), GetBonusName(winInfo.Type)),
                    Preposition = LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_PREPOSITION.ToString()),
                    GameName = LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_BONUS.ToString())
             };

            return temp;
        }

        string GetBonusName(BonusType type)
        {
            return LocaleModel.Translate(BONUS_NAME_TRANSLATION_KEYS[type].ToString());
        }
    }

    public class JackpotNotificationFactory : BaseNotificationFactory
    {
        public JackpotNotificationFactory(FacebookModel facebookModel, LocaleModel localeModel, NotificationPrefabs prefabs, DownloaderComponent downloader) : base(facebookModel, localeModel,
            prefabs, downloader)
        {
        }

        /// <summary>
        /// Order matters: the arguments are checked first, then the details are built, whose switch
        /// throws on an unknown type before any prefab is cloned, and only then come the prefab and
        /// the image.
        /// </summary>
        public IPromise<Notification> CreateJackpotNotification(IWinInfoNotification winInfoNotification, bool isHighRoller, IGameConfiguration game)
        {
            IPromise<Notification> promise = new Promise<Notification>();
            if (!JackpotDataIsValid(winInfoNotification, game, promise))
            {
                return promise;
            }

            var details = GetNotificationDetails(winInfoNotification,game);

            var jackpotPrefab = GetJackpotPrefab(GetJackpotPrefabCollection(Prefabs, isHighRoller), winInfoNotification);

            return GenerateNotification(jackpotPrefab, winInfoNotification.WinInfo.Image, details);
        }

        /// <summary>
        /// Fails the caller's promise and logs a warning, so the caller only has to return that
        /// promise; true means both arguments are non-null.
        /// </summary>
        bool JackpotDataIsValid(IWinInfoNotification winInfoNotification, IGameConfiguration game, IPromise<Notification> promise)
        {
            if (winInfoNotification == null)
            {
                Log.Warn(this, "jackpotWinInfo is null in CreateJackpotNotification");
                promise.ReportFail(new Exception("jackpotWinInfo is null in CreateJackpotNotification"));
                return false;
            }
            if (game == null)
            {
                Log.Warn(this, "game is null in CreateJackpotNotification");
                promise.ReportFail(new Exception("game is null in CreateJackpotNotification"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sap and Wap banners show the tier name sent with the win, while Single and Multi show a
        /// fixed translated label, and any other type throws synchronously. The chosen name fills
        /// {0} of the template from GetNotificationJackpotMessage.
        /// </summary>
        NotificationDetails GetNotificationDetails(IWinInfoNotification winInfoNotification, IGameConfiguration game)
        {
            var tierName = string.Empty;

            switch (winInfoNotification.Type)
            {
                case JackpotTemplateType.Sap: 
                {
                        tierName = winInfoNotification.WinningTier.Name;
                        break;
                }
                case JackpotTemplateType.Single:
                {
                    tierName = LocaleModel.Translate(TranslationKeys.NOTIFICATIONS_SINGLE_JACKPOT_TIER.ToString());
                    break;
                }
                case JackpotTemplateType.Wap:
                {
                    tierName = winInfoNotification.WinningTier.Name;
                    break;
                }
                case JackpotTemplateType.Multi:
                {
                    tierName = LocaleModel.Translate(TranslationKeys.NOTIFIACTIONS_MULTI_TIER_JACKPOT_TIER.ToString());
                    break;
                }
                default:
                    throw new Exception("Unable to instantiate notification for unknown jackpot");
            }

            var temp = new NotificationDetails
            {
                PlayerName = winInfoNotification.WinInfo.Name,
                Value = winInfoNotification.WinInfo.Value,
                JackpotMessage = string.Format(GetNotificationJackpotMessage(winInfoNotification.Type), tierName),
                Preposition = LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_PREPOSITION.ToString()),
                GameName = game.DisplayName
            };

            return temp;
        }

        /// <summary>
        /// Single jackpots use the generic message template, and every other type uses the
        /// server-info template.
        /// </summary>
        string GetNotificationJackpotMessage(JackpotTemplateType jpTemplate)
        {
            return jpTemplate == JackpotTemplateType.Single
                ? LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_MESSAGE.ToString())
                : LocaleModel.GetDictionaryEntry(TranslationKeys.NOTIFICATION_MESSAGE_SERVER_JP_INFO.ToString());
        }

        /// <summary>
        /// Linear search that returns the first tier whose Position matches, or an empty string
        /// when none matches or the collection is empty.
        /// </summary>
        string GetJackpotTierName(ICollection<IJackpotTier> tiers, int position)
        {
            foreach (var tier in tiers)
            {
                if (tier.Position == position)
                {
                    return tier.Name;
                }
            }
            return string.Empty;
        }
            
        JackpotNotificationPrefabs GetJackpotPrefabCollection(NotificationPrefabs prefabs, bool isHighRoller)
        {
            return isHighRoller ? prefabs.HighLimitJackpotNotifications : prefabs.RegularJackpotNotifications;
        }

        /// <summary>
        /// The lightning-link flag overrides Type, so a lightning-link win of Type Sap still gets
        /// the LightningLinkJackpotNotificationPrefab from the chosen set. An unassigned slot makes
        /// InstantiatePrefab throw.
        /// </summary>
        GameObject GetJackpotPrefab(JackpotNotificationPrefabs prefabs, IWinInfoNotification winInfoNotification)
        {
            GameObject prefab;
            if (winInfoNotification.IsLightningLinkJackpot)
            {
                prefab = prefabs.LightningLinkJackpotNotificationPrefab;
            }
            else
            {
                switch (winInfoNotification.Type)
                {
                    case JackpotTemplateType.Sap:
                    {
                        prefab = prefabs.SapJackpotNotificationPrefab;
                        break;
                    }
                    case JackpotTemplateType.Single:
                    {
                        prefab = prefabs.SingleJackpotNotificationPrefab;
                        break;
                    }
                    case JackpotTemplateType.Wap:
                    {
                        prefab = prefabs.WapJackpotNotificationPrefab;
                        break;
                    }
                    case JackpotTemplateType.Multi:
                    {
                        prefab = prefabs.MultiTierJackpotNotificationPrefab;
                        break;
                    }
                    default:
                        throw new Exception("Unable to instantiate notification for unknown jackpot");
                }
            }
            return InstantiatePrefab(prefab);
        }
    }

    /// <summary>
    /// Builds banners that are only a cloned prefab, with no details and no image, and dispatches
    /// each promise before returning it, so nothing is downloaded.
    /// </summary>
    public class MiscNotificationFactory : BaseNotificationFactory, IMissionNotificationFactory
    {
        public MiscNotificationFactory(FacebookModel facebookModel, LocaleModel localeModel, NotificationPrefabs prefabs, DownloaderComponent downloader) : base(facebookModel, localeModel, prefabs, downloader)
        {
        }

        /// <summary>
        /// true picks the qualifying prefab and false the not-qualifying one.
        /// </summary>
        public IPromise<Notification> CreateJackpotQualifyingNotification(bool qualifyingForJackpot)
        {
            GameObject prefab = InstantiatePrefab(qualifyingForJackpot ? Prefabs.QualifyingForJackpot : Prefabs.NotQualifyingForJackpot);

            IPromise<Notification> result = new Promise<Notification>();
            var notification = new Notification(prefab);
            SetNotificationViewData(notification);
            result.Dispatch(notification);

            return result;
        }

        public IPromise<Notification> CreateJackpotDisabledNotification()
        {
            return CreatePlainNotification(Prefabs.JackpotHasBeenDisabled);
        }

        public IPromise<Notification> CreateMissionNotification(bool isObjectiveCompleted)
        {
            // true selects the objective-completed prefab and false the mission-completed one.
            return CreatePlainNotification(isObjectiveCompleted ? Prefabs.MissionNotification.ObjectiveCompleted : Prefabs.MissionNotification.MissionCompleted);
        }

        /// <summary>
        /// A banner of its prefab alone, with no text or picture to load.
        /// </summary>
        private IPromise<Notification> CreatePlainNotification(GameObject source)
        {
            // The prefab-only Notification constructor sets IsEligibilityNotification to true and
            // leaves Details null, and that applies to disabled and mission banners too.
            GameObject prefab = InstantiatePrefab(source);
            IPromise<Notification> result = new Promise<Notification>();
            var notification = new Notification(prefab);
            SetNotificationViewData(notification);
            result.Dispatch(notification);

            return result;
        }
    }
}
