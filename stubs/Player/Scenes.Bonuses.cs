// Stands in for the prefab files of the lobby's bonus screens (daily wheel, its collect message and win popups, the rewards popup and its vault popup, the level-up popups, the level-up animation on the lobby's experience bar), with the objects, scripts and fields they would hold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        // The wheel's segment colours, one for each SegmentType but MAX.
        private const int SegmentTypes = 6;

        /// <summary>
        /// The bonus screens' prefabs: each state's view and the prefabs its views load.
        /// </summary>
        private static void RegisterBonusPrefabs()
        {
            DailyWheel();
            Component collect = StateView("ui/View_DailyWheelCollect", "SelneTia.JalraTo.CashmanRewards.Presenters.DailyWheelCollectPresenter", "SelneTia.JalraTo.CashmanRewards.Views.DailyWheelCollectView");
            SceneFile.Field(collect, "PopupCoinWon", WinPopup("ui/DailyWheel_CoinsWonBonus", "DailyWheelCoinsWon"));
            SceneFile.Field(collect, "PopupJackPot", WinPopup("ui/DailyWheel_JackpotWon", "DailyWheelJackpotWon"));
            WheelSegment();
            BonusPopup("ui/View_ManualBonus", "SelneTia.JalraTo.Presenters.ManualBonusPresenter", "SelneTia.JalraTo.Views.ManualBonusView", true);
            BonusPopup("ui/View_FacebookConnectBonus", "SelneTia.JalraTo.Presenters.FacebookConnectBonusPresenter", "SelneTia.JalraTo.Views.FacebookConnectBonusView", false);
            CoinsAwarded();
            Navigation();
            RewardsPopup();
            CoinRewardPopup();
            JackpotPopup();
            LevelUpPopup();
            LevelUpRewardsPopup();
        }

        // The lobby's navigation bar: the buttons to the high-roller room and back, each in its
        // container, and the rewards button.
        private static void Navigation()
        {
            GameObject lobby = Resources.Load<GameObject>("ui/View_Lobby");
            Transform found = lobby.transform.Find("Navigation");
            GameObject bar = found != null ? found.gameObject : SceneFile.RectChild(lobby, "Navigation").gameObject;
            if (bar.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.View.Lobby.NavigationView")) != null)
            {
                return;
            }
            SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Presenters.NavigationPresenter");
            Component view = SceneFile.Script(bar, "SelneTia.JalraTo.View.Lobby.NavigationView");
            foreach (string room in new[] { "HighRoller", "Lobby" })
            {
                GameObject container = SceneFile.RectChild(bar, room + "ButtonContainer").gameObject;
                SceneFile.Field(view, room + "ButtonContainer", container);
                SceneFile.Field(view, room + "Button", SceneFile.AddButton(container, room + "Button", view, room == "Lobby" ? "GoToLobbyFromHighRoller" : "GoToHighRollerFromLobby"));
            }
            SceneFile.Field(view, "CashmanRewardsButton", SceneFile.AddButton(bar, "CashmanRewardsButton", null, null));
        }

        // The rewards popup: the close button and the daily wheel, instant and turbo rewards, each
        // with its presenter, its collect button and jackpot value, the model it loads and the
        // collect action set in the prefab (the wheel's opens the wheel, the others collect).
        private static void RewardsPopup()
        {
            Component popup = StateView("ui/View_CashmanRewardsPopup", "SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardsPopup.CashmanRewardsPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Rewards.CashmanRewardsPopupView");
            GameObject prefab = popup.gameObject;
            CanvasGroup canvasGroup = prefab.AddComponent<CanvasGroup>();
            Component loader = prefab.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.UI.GameObjectLoader"));
            SceneFile.Field(loader, "QueueLoadedCallback", System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.UI.QueueLoadedCallback")));
            SceneFile.Field(popup, "CloseButton", SceneFile.AddButton(prefab, "CloseButton", null, null));
            System.Collections.IList rewards = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.Rewards.RewardsPopup.GenericRewardView")));
            foreach (string type in new[] { "DailyWheel", "InstantBonus", "TurboBonus" })
            {
                GameObject reward = SceneFile.RectChild(prefab, type + "Reward").gameObject;
                Component presenter = SceneFile.Script(reward, "SelneTia.JalraTo.CashmanRewards.Presenters.CashmanRewardPresenter");
                SceneFile.Field(presenter, "_presenterRewardType", type);
                Component view = SceneFile.Script(reward, "SelneTia.JalraTo.Mvp.Views.Rewards.RewardsPopup." + (type == "DailyWheel" ? "GenericRewardView" : "RewardView"));
                SceneFile.Field(view, "_popupCanvasGroup", canvasGroup);
                SceneFile.Field(view, "RewardModelPrefabPath", "ui/CashmanRewardModel");
                SceneFile.Field(view, "_rewardModelContainer", SceneFile.RectChild(reward, "ModelContainer"));
                GameObject collect = SceneFile.AddButton(reward, type + "CollectButton", null, null).gameObject;
                Component button = SceneFile.Script(collect, "SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components.CollectRewardButton");
                // The notice that the reward can be collected, shown once the reward's bonus is known.
                GameObject notice = SceneFile.Child(collect, type + "CollectAvailable");
                notice.SetActive(false);
                SceneFile.Field(button, "_collectAvailableNotice", notice);
                SceneFile.Field(button, "_countdownText", SceneFile.RectChild(collect, "Countdown").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
                SceneFile.Field(view, "CollectRewardButton", button);
                GameObject jackpot = SceneFile.RectChild(reward, "JackpotValue").gameObject;
                jackpot.AddComponent<TMPro.TextMeshProUGUI>();
                SceneFile.Field(view, "JackpotValueDisplay", SceneFile.Script(jackpot, "SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components.JackpotValueDisplay"));
                UnityEngine.Events.UnityEvent collectAction = new UnityEngine.Events.UnityEvent();
                collectAction.AddPersistentListener(type == "DailyWheel" ? popup.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Presenters.Rewards.RewardsPopup.CashmanRewardsPopupPresenter")) : view, type == "DailyWheel" ? "OpenDailyWheelReward" : "CollectReward");
                SceneFile.Field(view, "_collectAction", collectAction);
                // What a vault prize's popup loads: the jackpot's text and the reward model's clips.
                SceneFile.Field(view, "_jackpotUiPrefabPath", "ui/CashmanRewardJackpotWonUi");
                SceneFile.Field(view, "_rewardModelAnimatorPath", "Animations/CashmanRewardJackpotModel");
                SceneFile.Field(view, "_rewardModelMeshAnimatorPath", "Animations/CashmanRewardJackpotModelMesh");
                rewards.Add(view);
            }
            SceneFile.Field(popup, "_rewards", rewards);

            // The reward's model: its animator's collect clip selects the reward.
            GameObject model = SceneFile.Prefab("ui/CashmanRewardModel");
            model.AddComponent<RectTransform>();
            Animated(model, "ToRegularCollect=OnRewardSelected");
            Component modelView = SceneFile.Script(model, "SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components.RewardModelView");
            SceneFile.Field(modelView, "_meshAnimator", SceneFile.Child(model, "Mesh").AddComponent<Animator>());
        }

        // The coins a collected reward gave, counted up band by band: its animator starts the
        // count, steps through the multiplier bands and closes (at once when there is one band).
        private static void CoinRewardPopup()
        {
            Component view = StateView("ui/View_CoinRewardPopup", "SelneTia.JalraTo.Mvp.Presenters.Rewards.CoinRewardPopup.CoinRewardPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Rewards.CoinRewardPopup.CoinRewardPopupView");
            SceneFile.Field(view, "RewardText", SceneFile.RectChild(view.gameObject, "RewardText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            SceneFile.Field(view, "MultiplierText", SceneFile.RectChild(view.gameObject, "MultiplierText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            Animated(view.gameObject, "=BeginShowingCoinCountText UpdateMultiplierText UpdateMultiplierText UpdateMultiplierText", "SkipMultiplier=OnCloseAnimationCompleted", "ToClose=OnCloseAnimationCompleted");
        }

        // A vault prize's popup (the rewards popup's ToVaultCollectPopup): the containers of the
        // reward model and the jackpot text it loads, the collect button, the multiplier text, and
        // the animator whose entry clip counts the prize up band by band and waits for the collect.
        private static void JackpotPopup()
        {
            Component view = StateView("ui/View_CashmanRewardJackpotPopup", "SelneTia.JalraTo.Mvp.Presenters.Rewards.Jackpots.CashmanRewardJackpotPopupPresenter", "SelneTia.JalraTo.CashmanRewards.Views.Jackpots.CashmanRewardJackpotWinPopupView");
            GameObject prefab = view.gameObject;
            Component loader = prefab.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.UI.GameObjectLoader"));
            SceneFile.Field(loader, "QueueLoadedCallback", System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.UI.QueueLoadedCallback")));
            SceneFile.Field(view, "_rewardModelContainer", SceneFile.RectChild(prefab, "ModelContainer").gameObject);
            SceneFile.Field(view, "_jackpotUiContainer", SceneFile.RectChild(prefab, "JackpotUiContainer").gameObject);
            SceneFile.Field(view, "_collectButton", SceneFile.AddButton(prefab, "JackpotCollectButton", null, null));
            SceneFile.Field(view, "MultiplierText", SceneFile.RectChild(prefab, "MultiplierText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            Animated(prefab, "ToEntry=BeginShowingCoinCountText UpdateMultiplierText UpdateMultiplierText UpdateMultiplierText", "SkipMultiplier=", "ToCollect=", "ToClose=OnCloseAnimationCompleted");

            GameObject jackpotUi = SceneFile.Prefab("ui/CashmanRewardJackpotWonUi");
            jackpotUi.AddComponent<RectTransform>();
            Component wonUi = SceneFile.Script(jackpotUi, "SelneTia.JalraTo.CashmanRewards.Views.Jackpots.CashmanRewardJackpotWonUiView");
            SceneFile.Field(wonUi, "_rewardText", SceneFile.RectChild(jackpotUi, "RewardText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            UnityEngine.Core.Engine.AddResource("Animations/CashmanRewardJackpotModel", new RuntimeAnimatorController());
            UnityEngine.Core.Engine.AddResource("Animations/CashmanRewardJackpotModelMesh", new RuntimeAnimatorController());
        }

        // A bonus popup: the collect button, the notification text where the view shows one, and
        // the rewards view (made from the prefab its PrefabReference names) that plays each reward.
        private static void BonusPopup(string resourcePath, string presenter, string view, bool notification)
        {
            Component popup = StateView(resourcePath, presenter, view);
            GameObject prefab = popup.gameObject;
            SceneFile.Field(popup, "CollectButton", SceneFile.AddButton(prefab, "CollectButton", null, null));
            if (notification)
            {
                SceneFile.Field(popup, "notification", SceneFile.RectChild(prefab, "Notification").gameObject.AddComponent<Text>());
            }
            RewardsReference(prefab);
        }

        // The prefab reference to the rewards view (made from the prefab it names) that plays each reward.
        private static void RewardsReference(GameObject prefab)
        {
            GameObject rewards = UnityEngine.Core.Engine.CreateAsset("Rewards");
            rewards.AddComponent<RectTransform>();
            SceneFile.Script(rewards, "SelneTia.JalraTo.Mvp.Views.Rewards.RewardsView");
            Component reference = SceneFile.Script(prefab, "SelneTia.Framework.Utilities.PrefabReference");
            SceneFile.Field(reference, "Prefab", rewards);
        }

        // The level-up popup a game opens when it finds a level-up waiting, as it is entered or
        // after a spin (its LevelUp): the rewards view that plays each reward, the level reached,
        // and the collect and play buttons, each in the frame the view shows and hides, with the
        // label it writes.
        private static void LevelUpPopup()
        {
            GameObject prefab = SceneFile.Prefab("ui/View_LevelUp");
            prefab.AddComponent<RectTransform>();
            // The view finds the rewards view's reference on its wake.
            RewardsReference(prefab);
            SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Presenters.LevelUpPresenter");
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Views.LevelUpView");
            foreach (string name in new[] { "CollectButton", "PlayButton" })
            {
                Button button = SceneFile.AddButton(SceneFile.RectChild(prefab, name + "Frame").gameObject, "LevelUp" + name, null, null);
                SceneFile.RectChild(button.gameObject, "Label").gameObject.AddComponent<Text>();
                SceneFile.Field(view, name, button);
            }
            SceneFile.Field(view, "LevelReachedText", SceneFile.RectChild(prefab, "LevelReachedText").gameObject.AddComponent<Text>());
        }

        /// <summary>
        /// The level-up animation beside the lobby's experience bar (its view needs the bar's view,
        /// so this runs after the bar is made): as the bar fills to a new level, the coins' animator
        /// shows them and starts their attractor, whose first coin at the bar collects the reward;
        /// the notification of the reward (loaded into the bar, shown by the notifications queue)
        /// ends its clip; then the popup of what the level unlocked, or the end of the level-up.
        /// </summary>
        private static void RegisterLobbyLevelUp()
        {
            GameObject bar = Resources.Load<GameObject>("ui/View_Lobby").transform.Find(ExperienceBar).gameObject;
            SceneFile.Script(bar, "JalraTo.Mvp.Presenters.LevelUp.LevelUpAnimationPresenter");
            Component view = SceneFile.Script(bar, "JalraTo.Mvp.Views.LevelUpAnimationView");
            Component loader = bar.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.UI.GameObjectLoader"));
            SceneFile.Field(loader, "QueueLoadedCallback", System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.UI.QueueLoadedCallback")));

            GameObject coins = SceneFile.RectChild(bar, "LevelUpCoins").gameObject;
            Animated(coins, "Play=Activate");
            ParticleSystem particles = coins.AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = particles.main;
            main.loop = false;
            main.duration = 0.5f;
            particles.startLifetime = 2f;
            Component attractor = SceneFile.Script(coins, "JalraTo.Core.Fx.ParticleAttractor");
            SceneFile.Field(attractor, "_target", SceneFile.RectChild(bar, "LevelUpCoinsTarget"));
            SceneFile.Field(attractor, "_snapDistance", 1f);
            SceneFile.Field(attractor, "_attractionForce", AnimationCurve.Linear(0f, 1f, 1f, 1f));
            SceneFile.Field(view, "_experienceBarLevelUpCoinsAnimator", coins.GetComponent<Animator>());
            SceneFile.Field(view, "_particleAttractor", attractor);
            SceneFile.Field(view, "_experienceBarFrameGlowAnimation", SceneFile.RectChild(bar, "FrameGlow").gameObject.AddComponent<Animator>());
            SceneFile.Field(view, "_experienceBarFill", bar.transform.Find("ExperienceBarFill").GetComponent<Image>());

            GameObject queue = SceneFile.RectChild(bar, "Notifications").gameObject;
            SceneFile.Script(queue, "SelneTia.JalraTo.Mvp.Presenters.Notifications.NotificationsQueuePresenter");
            SceneFile.Field(view, "_notificationsQueueView", SceneFile.Script(queue, "SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable.NotificationsQueueView"));
            SceneFile.Field(view, "_notificationPrefabPath", "ui/LevelUpNotification");
            GameObject notification = SceneFile.Prefab("ui/LevelUpNotification");
            notification.AddComponent<RectTransform>();
            Animated(notification, "=NotifyOfAnimationCompleted");
            Component notificationView = SceneFile.Script(notification, "JalraTo.Mvp.Views.LevelUpNotificationView");
            SceneFile.Field(notificationView, "_coinRewardText", SceneFile.RectChild(notification, "CoinRewardText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            SceneFile.Field(notificationView, "_animator", notification.GetComponent<Animator>());
        }

        // The lobby's level-up popup (its LevelUp, when the level unlocked a bet or games): the
        // titles, the level and rewards texts, the respin (close) button, the scrolled list of
        // rewards, and the animator kept off until the list is built, whose close clip dismisses it.
        private static void LevelUpRewardsPopup()
        {
            Component view = StateView("ui/View_LevelUpRewards", "SelneTia.JalraTo.Mvp.Presenters.LevelUpRewardsPresenter", "SelneTia.JalraTo.Mvp.Views.LevelUpRewardsView");
            GameObject prefab = view.gameObject;
            Animated(prefab, "Close=DismissPopup");
            SceneFile.Field(view, "_animator", prefab.GetComponent<Animator>());
            SceneFile.Field(view, "_respinButton", SceneFile.AddButton(prefab, "LevelUpRespinButton", null, null));
            foreach (string text in new[] { "_rewardsText", "_levelText", "_closeButtonText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, text).gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            }
            foreach (string title in new[] { "_levelUpTitleObject", "_missionTitleObject" })
            {
                GameObject titleObject = SceneFile.RectChild(prefab, title).gameObject;
                titleObject.SetActive(false);
                SceneFile.Field(view, title, titleObject);
            }
            GameObject list = SceneFile.RectChild(prefab, "Rewards").gameObject;
            ScrollRect scroll = list.AddComponent<ScrollRect>();
            scroll.horizontal = true;
            RectTransform content = SceneFile.RectChild(list, "Content");
            content.gameObject.AddComponent<HorizontalLayoutGroup>();
            scroll.content = content;
            SceneFile.Field(view, "_scrollListContoller", SceneFile.Script(list, "SelneTia.JalraTo.Mvp.Views.ScrollListContoller"));

            // The frame of an unlocked game's tile: the place the tile goes and its play button,
            // linked by the ids the view asks for.
            GameObject container = UnityEngine.Core.Engine.CreateAsset("LevelUpGameContainer");
            container.AddComponent<RectTransform>();
            Component links = SceneFile.Script(container, "SelneTia.JalraTo.Views.ComponentsReference");
            System.Collections.IList linked = (System.Collections.IList)links.GetType().GetField("Links").GetValue(links);
            foreach (Component reference in new Component[] { SceneFile.RectChild(container, "ContentPlaceHolder"), SceneFile.AddButton(container, "LevelUpPlayGameButton", null, null) })
            {
                object link = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Views.ComponentLink"));
                link.GetType().GetField("TagID").SetValue(link, Animator.StringToHash(reference is Button ? "Button" : reference.name));
                link.GetType().GetField("Reference").SetValue(link, reference);
                linked.Add(link);
            }
            SceneFile.Field(view, "_gameContainerPrefab", container);
        }

        // The coins a reward gives, as the rewards view plays them: the description, the coin burst
        // its component reference names, and the animator whose start clip ends the reward's start.
        private static void CoinsAwarded()
        {
            GameObject prefab = SceneFile.Prefab("UI/Prefabs/Rewards/Components/RewardPopup_CoinsAwarded");
            prefab.AddComponent<RectTransform>();
            Animated(prefab, "InitCoinReward=InitAnimationCompleted");
            SceneFile.RectChild(prefab, "Text_Description").gameObject.AddComponent<Text>();
            CoinPile(prefab);
            Component burst = CoinBurst(prefab);
            Component links = SceneFile.Script(burst.gameObject, "SelneTia.JalraTo.Views.ComponentsReference");
            object link = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Views.ComponentLink"));
            link.GetType().GetField("Tag").SetValue(link, "coinBurst");
            link.GetType().GetField("Reference").SetValue(link, burst);
            System.Collections.IList list = (System.Collections.IList)links.GetType().GetField("Links").GetValue(links);
            list.Add(link);
        }

        // The wheel: the spin button, the jackpot text, the wheel that turns with its segments and
        // ticker, and the animator whose entry clip makes it ready to spin and whose spin clip turns it.
        private static void DailyWheel()
        {
            Component view = StateView("ui/View_DailyWheel", "SelneTia.JalraTo.CashmanRewards.Presenters.DailyWheelRewardPresenter", "SelneTia.JalraTo.CashmanRewards.Views.DailyWheelRewardView");
            GameObject prefab = view.gameObject;
            SceneFile.Script(prefab, "SelneTia.JalraTo.CashmanRewards.Views.DailyWheelAnimation");
            Animated(prefab, "=AnimationEventReadyToSpin", "Spin=AnimationEventPreSpin StartSpinningWheel", "FadeOut=AnimationEventFadeOut");

            RectTransform wheel = SceneFile.RectChild(prefab, "Wheel");
            RectTransform segments = SceneFile.RectChild(wheel.gameObject, "Segments");
            Component ticker = SceneFile.Script(SceneFile.RectChild(prefab, "Ticker").gameObject, "WheelTicker");
            Component wheelComponent = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Components.WheelComponent");
            SceneFile.Field(wheelComponent, "Wheel", wheel);
            SceneFile.Field(wheelComponent, "_ticker", ticker);
            SceneFile.Field(wheelComponent, "_segmentsContainer", segments);

            SceneFile.Field(view, "SpinTheWheelButton", SceneFile.AddButton(prefab, "SpinTheWheelButton", null, null));
            SceneFile.Field(view, "JackpotText", SceneFile.RectChild(prefab, "JackpotText").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "_wheelTicker", ticker);
            SceneFile.Field(view, "Popup_MultiplierBar", MultiplierBar(prefab, view));
        }

        // The wheel's multiplier bar: its presenter, the fill and its shine, the level marks made
        // from a mark prefab, and the particles that follow the fill as the multiplier drains.
        private static Component MultiplierBar(GameObject wheel, Component wheelView)
        {
            GameObject bar = SceneFile.RectChild(wheel, "MultiplierBar").gameObject;
            Component view = SceneFile.Script(bar, "SelneTia.JalraTo.CashmanRewards.Views.RewardsMultiplierView");
            SceneFile.Field(view, "FillMask", SceneFile.RectChild(bar, "Fill").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "LevelsContainer", SceneFile.RectChild(bar, "Levels"));
            SceneFile.Field(view, "LoadbarBackground", SceneFile.RectChild(bar, "Background"));
            SceneFile.Field(view, "FillTopShine", SceneFile.RectChild(bar, "TopShine"));
            SceneFile.Field(view, "ParticleMagicContainer", SceneFile.RectChild(bar, "ParticleMagic").gameObject);
            SceneFile.Field(view, "ParticleWheelMagicContainer", SceneFile.RectChild(wheel, "ParticleWheelMagic").gameObject);
            SceneFile.Field(view, "ParticleSystemMultiBar", SceneFile.RectChild(bar, "Particles").gameObject.AddComponent<ParticleSystem>());
            SceneFile.Field(view, "ParticleCollider", SceneFile.RectChild(bar, "ParticleCollider"));
            SceneFile.Field(view, "_dailyWheelRewardView", wheelView);

            GameObject mark = UnityEngine.Core.Engine.CreateAsset("MultiplierValue");
            mark.AddComponent<RectTransform>();
            mark.AddComponent<Animator>();
            SceneFile.RectChild(mark, "Label").gameObject.AddComponent<Text>();
            SceneFile.RectChild(mark, "Mark").gameObject.AddComponent<Image>();
            SceneFile.RectChild(mark, "Container_SpacerElement");
            SceneFile.Field(view, "MultiplierValuePrefab", mark);
            return view;
        }

        // One of the wheel's segments, which the wheel copies for each prize.
        private static void WheelSegment()
        {
            GameObject prefab = SceneFile.Prefab("ui/wheelsegment");
            prefab.AddComponent<RectTransform>();
            Component segment = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Components.WheelSegment");
            foreach (string image in new[] { "_image", "_gradientImage", "_selectedImage" })
            {
                SceneFile.Field(segment, image, SceneFile.RectChild(prefab, image).gameObject.AddComponent<Image>());
            }
            SceneFile.Field(segment, "_textField", SceneFile.RectChild(prefab, "Value").gameObject.AddComponent<Text>());
            SceneFile.Field(segment, "_jackpotText", SceneFile.RectChild(prefab, "Jackpot"));
            SceneFile.Field(segment, "_segmentanimator", prefab.AddComponent<Animator>());
            List<Color> colours = new List<Color>();
            for (int i = 0; i < SegmentTypes; i++)
            {
                colours.Add(Color.white);
            }
            SceneFile.Field(segment, "_segmentColours", colours);
            SceneFile.Field(segment, "_segmentHighlightColours", new List<Color>(colours));
        }

        // A win popup of the wheel's collect message: the prize text that counts up, the collect
        // button, the coin burst that ends it, the animator and the coin pile.
        private static GameObject WinPopup(string resourcePath, string name)
        {
            GameObject prefab = SceneFile.Prefab(resourcePath);
            prefab.AddComponent<RectTransform>();
            SceneFile.Script(prefab, "SelneTia.JalraTo.CashmanRewards.Presenters." + name + "Presenter");
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.CashmanRewards.Views." + name + "View");
            SceneFile.Field(view, "TextPrizeValue", SceneFile.RectChild(prefab, "TextPrizeValue").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "ButtonCollect", SceneFile.AddButton(prefab, "ButtonCollect", null, null));
            SceneFile.Field(view, "Animator", prefab.AddComponent<Animator>());
            SceneFile.Field(view, "CoinBurst", CoinBurst(prefab));
            if (name == "DailyWheelCoinsWon")
            {
                SceneFile.Field(view, "CoinPileContainer", CoinPile(prefab));
            }
            return prefab;
        }

        // Where the coin pile of the prize would stand: piles are art, so no range has one.
        private static Component CoinPile(GameObject parent)
        {
            Component piles = SceneFile.Script(SceneFile.RectChild(parent, "CoinPile").gameObject, "SelneTia.JalraTo.Fx.CoinPileContainer");
            SceneFile.Field(piles, "CoinPile", System.Array.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Fx.CoinPileRange"), 0));
            return piles;
        }

        // Coins flying to the balance for a second.
        private static Component CoinBurst(GameObject parent)
        {
            GameObject burst = SceneFile.RectChild(parent, "CoinBurst").gameObject;
            ParticleSystem particles = burst.AddComponent<ParticleSystem>();
            Component coinBurst = SceneFile.Script(burst, "SelneTia.JalraTo.Fx.CoinBurst");
            SceneFile.Field(coinBurst, "ParticleSystem", particles);
            SceneFile.Field(coinBurst, "Duration", 1f);
            return coinBurst;
        }

        /// <summary>
        /// The animator of a prefab's art, as far as the code hears of it: each state as
        /// "Trigger=Event Event…" (the entry state with no trigger, a state that waits with no
        /// event), its clip sending the events half a second apart.
        /// </summary>
        private static void Animated(GameObject target, params string[] states)
        {
            Animator animator = target.GetComponent<Animator>() ?? target.AddComponent<Animator>();
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            foreach (string state in states)
            {
                string[] parts = state.Split('=');
                List<AnimationEvent> events = new List<AnimationEvent>();
                foreach (string function in parts[1].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    events.Add(new AnimationEvent { functionName = function, time = 0.5f * (events.Count + 1) });
                }
                AnimationClip clip = new AnimationClip();
                clip.events = events.ToArray();
                controller.AddState(parts[0], clip);
            }
            animator.runtimeAnimatorController = controller;
        }
    }
}
