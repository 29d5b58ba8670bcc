// Stands in for the build's prefabs of the lobby's missions (the bar and the missions screen with its objectives), its notifications (the banner container and queue) and the collectables feature (the gate, the loaders, the screens and their popups), with the objects, scripts and fields they would hold.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string MissionsView = "ui/View_Missions";
        private const string ObjectiveIcons = "ui/MissionObjectiveIconConfigurationDatabase";
        private const string CollectablesScene = "CollectablesScene";

        /// <summary>
        /// The missions', notifications' and collectables' prefabs, and the lobby's parts of them.
        /// </summary>
        private static void RegisterCollectables()
        {
            GameObject lobby = Resources.Load<GameObject>("ui/View_Lobby");
            MissionsBar(lobby);
            Missions();
            LobbyNotifications(lobby);
            LobbyCollectablesButton(lobby);
            CollectablesFeature();
            UnityEngine.Core.Engine.AddScene(CollectablesScene, BuildCollectablesScene);
        }

        // The lobby's button to the collectables album, shown while the feature is on.
        private static void LobbyCollectablesButton(GameObject lobby)
        {
            GameObject navigation = SceneFile.RectChild(lobby, "CollectablesNavigation").gameObject;
            SceneFile.Script(navigation, "SelneTia.JalraTo.Mvp.Presenters.Collectables.LobbyCollectablesNavigationPresenter");
            Component view = SceneFile.Script(navigation, "SelneTia.JalraTo.Mvp.Views.Collectables.LobbyCollectablesNavigationView");
            SceneFile.Field(view, "CollectablesButton", CashmanButton(navigation, "CollectablesButton"));
            SceneFile.Field(view, "_layoutResizer", SceneFile.Script(navigation, "ResizeRectBasedOnChildren"));
        }

        // The collectables feature's states: the gate in and out of it, the loader of its scene,
        // its home screen, the box inventory and its boxes, the loader of the boxes' art, the
        // opening of a box and the album.
        private static void CollectablesFeature()
        {
            StateView("ui/View_CollectablesGate", "SelneTia.JalraTo.Mvp.Presenters.Collectables.Navigation.CollectablesGatePresenter", null);
            Component preloader = StateView("ui/View_CollectablesScenePreloader", "SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading.CollectablesScenePreloaderPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.Loading.CollectablesScenePreloaderView");
            SceneFile.Field(preloader, "LoadingText", SceneFile.RectChild(preloader.gameObject, "LoadingText").gameObject.AddComponent<Text>());
            SceneFile.Field(preloader, "LoadingBar", SceneFile.RectChild(preloader.gameObject, "LoadingBar").gameObject.AddComponent<Image>());
            SceneFile.Field(preloader, "LoadingBarBackground", SceneFile.RectChild(preloader.gameObject, "LoadingBarBackground"));
            StateView("ui/View_CollectablesScreen", "JalraTo.Mvp.Presenters.Collectables.CollectablesScreenPresenter", "JalraTo.Mvp.Views.Collectables.CollectablesScreenView");
            BoxInventory();
            AssetPreloader("Boxes");
            OpeningBox();
            ItemArt();
            AlbumArt();
            Tutorial();
            Album();
            Trade();
            TradeResult();
            Info();
            SetScreen();
            CoinValueReward();
        }

        // The album: its name, reward texts and a tile per set (made from the set prefab in the
        // scroll list) with its progress and select button.
        private static void Album()
        {
            Component view = StateView("ui/View_CollectablesAlbum", "SelneTia.JalraTo.Mvp.Presenters.Collectables.AlbumPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.AlbumPopupView");
            GameObject prefab = view.gameObject;
            PopupButtons(view);
            HomeScreenButtons(prefab);
            foreach (string text in new[] { "_titleText", "_rewardMessageText", "_rewardValueText", "_completedAlbumText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, "Album" + text.Substring(1)).gameObject.AddComponent<TextMeshProUGUI>());
            }
            SceneFile.Field(view, "_uncollectedRewardUIContainer", SceneFile.RectChild(prefab, "AlbumReward").gameObject);
            SceneFile.Field(view, "_scrollList", ScrollList(prefab, "Sets"));

            GameObject set = UnityEngine.Core.Engine.CreateAsset("SetItem");
            set.AddComponent<RectTransform>();
            SceneFile.Script(set, "SelneTia.JalraTo.Mvp.Presenters.Collectables.Sets.SetItemPresenter");
            Component setView = SceneFile.Script(set, "SelneTia.JalraTo.Mvp.Views.Collectables.AlbumSets.SetItemView");
            SceneFile.Field(setView, "_progressText", SceneFile.RectChild(set, "SetProgress").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(setView, "_selectButton", CashmanButton(set, "SetSelectButton"));
            foreach (string image in new[] { "_frameImage", "_setImage", "_setNameImage" })
            {
                SceneFile.Field(setView, image, SceneFile.RectChild(set, "Set" + image.Substring(1)).gameObject.AddComponent<Image>());
            }
            SceneFile.Field(setView, "_incompleteFrameSprite", BlankSprite());
            SceneFile.Field(setView, "_completeFrameSprite", BlankSprite());
            GameObject alert = SceneFile.RectChild(set, "NewItemAlert").gameObject;
            SceneFile.Field(setView, "_newItemAlert", alert);
            SceneFile.Field(setView, "_newItemCountText", SceneFile.RectChild(alert, "Count").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_setItemPrefab", setView);
        }

        // The set screen: the loader of a set's bundles, and a scroller of the album's sets (its
        // next and previous buttons) that makes two pages from the set page prefab.
        private static void SetScreen()
        {
            AssetPreloader("Set");
            Component view = StateView("ui/View_CollectablesSet", "SelneTia.JalraTo.Mvp.Presenters.Collectables.SetScrollerPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.SetScrollerView");
            GameObject prefab = view.gameObject;
            RectTransform content = SceneFile.RectChild(prefab, "Content");
            content.gameObject.AddComponent<HorizontalLayoutGroup>();
            prefab.GetComponent<ScrollRect>().content = content;
            Component inset = SceneFile.Script(prefab, "SelneTia.JalraTo.Render.RectTransformInset");
            SceneFile.Field(inset, "_location", System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Core.LocationMask")));
            Component input = prefab.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.Views.ScrollerInput"));
            SceneFile.Field(input, "_nextButton", CashmanButton(prefab, "SetNextButton"));
            SceneFile.Field(input, "_prevButton", CashmanButton(prefab, "SetPreviousButton"));
            SceneFile.Field(view, "_subViewPrefab", SetPage());
        }

        // A page of the set screen: the set's texts and reward, its background, the rows its items
        // are made in, its character (a tap shows or hides the speech bubble) under the darkening
        // overlay and the speech bubble of a first visit with its close button, and the back and
        // exit buttons.
        private static GameObject SetPage()
        {
            GameObject page = UnityEngine.Core.Engine.CreateAsset("SetView");
            page.AddComponent<RectTransform>();
            page.AddComponent<CanvasGroup>();
            page.AddComponent<LayoutElement>();
            SceneFile.Script(page, "SelneTia.JalraTo.Mvp.Presenters.Collectables.SetPresenter");
            Component view = SceneFile.Script(page, "SelneTia.JalraTo.Mvp.Views.Collectables.SetView");
            PopupButtons(view);
            foreach (string text in new[] { "_titleText", "_rewardMessageText", "_rewardValueText", "_completedSetText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(page, "Set" + text.Substring(1)).gameObject.AddComponent<TextMeshProUGUI>());
            }
            SceneFile.Field(view, "_uncollectedRewardUIContainer", SceneFile.RectChild(page, "SetReward").gameObject);
            SceneFile.Field(view, "_backgroundImage", SceneFile.RectChild(page, "SetBackground").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_contentContainers", new[] { SceneFile.RectChild(page, "SetItemsRow1"), SceneFile.RectChild(page, "SetItemsRow2") });
            Button character = SceneFile.AddButton(SceneFile.RectChild(page, "SetCharacter").gameObject, "SetCharacterButton", null, null);
            SceneFile.Field(view, "_characterImage", character.targetGraphic);
            SceneFile.Field(view, "_tooltipButton", character);
            SceneFile.Field(view, "_characterDarkenOverlay", SceneFile.RectChild(page, "SetDarkenOverlay").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_fadeAnimationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            GameObject bubble = SceneFile.RectChild(page, "SetSpeechBubble").gameObject;
            SceneFile.Field(view, "_speechBubbleContainer", bubble.transform);
            SceneFile.Field(view, "_speechBubbleCanvasGroup", bubble.AddComponent<CanvasGroup>());
            SceneFile.Field(view, "_speechBubbleBackgroundRectTransform", SceneFile.RectChild(bubble, "SpeechBubbleBackground"));
            SceneFile.Field(view, "_tooltipText", SceneFile.RectChild(bubble, "SetTooltipText").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_tapToContinueObject", SceneFile.RectChild(bubble, "TapToContinue").gameObject);
            SceneFile.Field(view, "_closeTooltipButton", SceneFile.AddButton(bubble, "SetTooltipCloseButton", null, null));
            return page;
        }

        // The coins of a completed set or album: its animator's start clip has the view count them
        // up, and its next clip reveals the collect button.
        private static void CoinValueReward()
        {
            Component view = StateView("ui/View_CollectablesCoinValueReward", "SelneTia.JalraTo.Mvp.Presenters.Rewards.CollectablesCoinValueRewardPresenter", "SelneTia.JalraTo.Mvp.Views.Rewards.CollectablesCoinValueRewardView");
            GameObject prefab = view.gameObject;
            Clips(prefab, "Start=BeginShowingCoinCountText", "RevealCollectButton=AnimationEventCallBack:RevealCollectButton");
            SceneFile.Field(view, "_rewardText", SceneFile.RectChild(prefab, "CoinRewardText").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_collectButton", CashmanButton(prefab, "CoinRewardCollectButton"));
        }

        // A tutorial of the feature: Cashman walks in (his character from its bundle, his clips
        // from the controllers the executor names), the bubble with its text opens, and a tap
        // closes both.
        private static void Tutorial()
        {
            Component view = StateView("ui/View_CollectablesTutorial", "SelneTia.JalraTo.Mvp.Presenters.Collectables.Tutorial.TutorialPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.Tutorial.TutorialPopupView");
            GameObject prefab = view.gameObject;
            Clips(prefab, "BubbleOpen=AnimationEventCallBack:BubbleOpen", "Exit=AnimationEventCallBack:Exit");
            SceneFile.Field(view, "_messageText", SceneFile.RectChild(prefab, "TutorialText").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_textBubbleCorenerLeft", SceneFile.RectChild(prefab, "BubbleCornerLeft").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_textBubbleCornerRight", SceneFile.RectChild(prefab, "BubbleCornerRight").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_closeButton", SceneFile.AddButton(prefab, "TutorialCloseButton", null, null));
            SceneFile.Field(view, "_tapToContinueObject", SceneFile.RectChild(prefab, "TapToContinue").gameObject);
            SceneFile.Field(view, "_darkenOverlay", SceneFile.RectChild(prefab, "DarkenOverlay").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_fadeAnimationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Component executor = prefab.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.Core.SerializedCommands.Animation.AnimationCommandExecutor"));
            SceneFile.Field(executor, "_commands", System.Activator.CreateInstance(typeof(List<>).MakeGenericType(SceneFile.ScriptType("SelneTia.JalraTo.Core.SerializedCommands.Animation.AnimationCommandWrapper"))));
            SceneFile.Field(executor, "_requiresCashman", true);
            SceneFile.Field(executor, "_cashmanParent", SceneFile.RectChild(prefab, "Cashman"));
            SceneFile.Field(executor, "_uiRuntimeAnimationControllerPath", "cashman_character/CashmanTutorialUI");
            SceneFile.Field(executor, "_meshRuntimeAnimationControllerPath", "cashman_character/CashmanTutorialMesh");

            GameObject cashman = UnityEngine.Core.Engine.CreateAsset("CashmanCharacter");
            cashman.AddComponent<RectTransform>();
            cashman.AddComponent<Animator>();
            GameObject model = SceneFile.Child(cashman, "Cashman3DModel");
            model.AddComponent<Animator>();
            SceneFile.Field(SceneFile.Script(model, "SelneTia.JalraTo.Core.Animations.GameObjectIndentifier"), "_gameObjectId", "Cashman3DModel");
            UnityEngine.Core.Engine.AddBundleAsset("cashman_character", "CashmanCharacter", cashman);
            Clips(cashman, "EnterLeft=AnimationEventCallBack:EnterLeft", "EnterRight=AnimationEventCallBack:EnterRight", "Exit=AnimationEventCallBack:Exit");
            UnityEngine.Core.Engine.AddBundleAsset("cashman_character", "CashmanTutorialUI", cashman.GetComponent<Animator>().runtimeAnimatorController);
            UnityEngine.Core.Engine.AddBundleAsset("cashman_character", "CashmanTutorialMesh", new RuntimeAnimatorController());
        }

        // The season's album's configuration in its bundle: the tiles of its sets, none of them
        // with art of their own.
        private static void AlbumArt()
        {
            ScriptableObject album = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Albums.AlbumViewConfiguration"));
            Set(album, "_setTileImages", System.Array.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Albums.SetTileImage"), 0));
            UnityEngine.Core.Engine.AddBundleAsset("collectables_season_1_album_1", "AlbumConfiguration", album);

            // The boxes' art by tier asset: the season's one tier, its pictures, the box prefab and
            // the pictures of its trade (for a box or coins, affordable or not).
            ScriptableObject boxes = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Boxes.BoxesUIConfigurationData"));
            System.Type tierType = SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Boxes.BoxUITierInfo");
            object tier = System.Activator.CreateInstance(tierType, 1);
            object art = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Boxes.BoxUIData"));
            foreach (string sprite in new[] { "_inventorySprite", "_betUpToolTipBackgroundSprite", "_notificationSprite" })
            {
                Set(art, sprite, BlankSprite());
            }
            Set(art, "_prefabPath", "collectables_boxes/Box_1");
            foreach (string trade in new[] { "BoxAvailable", "BoxUnavailable", "CoinAvailable", "CoinUnavailable" })
            {
                UnityEngine.Core.Engine.AddBundleAsset("collectables_boxes", "Trade" + trade + "_1", BlankSprite());
                Set(art, "_trade" + trade + "SpritePath", "collectables_boxes/Trade" + trade + "_1");
            }
            Set(tier, "_value", art);
            System.Collections.IList data = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(tierType));
            data.Add(tier);
            Set(boxes, "_data", data);
            UnityEngine.Core.Engine.AddBundleAsset("collectables_embedded", "BoxesUIConfigurationData", boxes);
        }

        // The box inventory: a box of each tier made from the box prefab under the container,
        // with its count, picture and open button; the back and exit buttons.
        private static void BoxInventory()
        {
            Component view = StateView("ui/View_CollectablesBoxInventory", "SelneTia.JalraTo.Mvp.Presenters.Collectables.BoxesInventoryPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.BoxesInventoryPopupView");
            GameObject prefab = view.gameObject;
            PopupButtons(view);
            HomeScreenButtons(prefab);
            RectTransform container = SceneFile.RectChild(prefab, "Boxes");
            SceneFile.Field(view, "_container", container);
            GameObject box = SceneFile.RectChild(prefab, "InventoryBox").gameObject;
            SceneFile.Script(box, "SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes.InventoryBoxItemPresenter");
            Component boxView = SceneFile.Script(box, "JalraTo.Mvp.Views.Collectables.Popups.InventoryBoxItemView");
            SceneFile.Field(boxView, "_button", SceneFile.AddButton(box, "OpenBoxButton", null, null));
            SceneFile.Field(boxView, "_text", SceneFile.RectChild(box, "BoxCount").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(boxView, "_image", SceneFile.RectChild(box, "BoxImage").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_inventoryBoxItemView", boxView);
        }

        // The loader of the boxes' or a set's bundles ("Boxes", "Set") before they open: its
        // message and the content shown while it downloads.
        private static void AssetPreloader(string kind)
        {
            Component view = StateView("ui/View_Collectables" + kind + "Preloader", "SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading." + kind + "AssetDownloadPreloaderPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.Loading." + kind + "AssetDownloadPreloaderView");
            GameObject content = SceneFile.RectChild(view.gameObject, kind + "Loading").gameObject;
            SceneFile.Field(view, "_content", content);
            SceneFile.Field(view, "_loadingMessageText", SceneFile.RectChild(content, kind + "LoadingText").gameObject.AddComponent<TextMeshProUGUI>());
        }

        // Opening a box: the box made from its tier's prefab in its container, the animator whose
        // clips tell the view the box is ready and lets its items out, the rows the revealed items
        // land in, the parent of their flying effects, and the close, open-next and my-collection
        // buttons.
        private static void OpeningBox()
        {
            Component view = StateView("ui/View_CollectablesOpenBox", "SelneTia.JalraTo.Mvp.Presenters.Collectables.Popups.OpeningBoxPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.Popups.OpeningBoxPopupView");
            GameObject prefab = view.gameObject;
            Clips(prefab, "ReadyBox=AnimationEventCallBack:ReadyBox", "ReleaseItems=AnimationEventCallBack:ReleaseItems", "NextBox=AnimationEventCallBack:NextBox");
            SceneFile.Field(view, "_dynamicCloseButton", CashmanButton(prefab, "OpenBoxCloseButton"));
            SceneFile.Field(view, "_itemContainers", new[] { SceneFile.RectChild(prefab, "ItemsRow1"), SceneFile.RectChild(prefab, "ItemsRow2") });
            SceneFile.Field(view, "_exitBoxFXParent", SceneFile.RectChild(prefab, "ExitBoxFX"));
            SceneFile.Field(view, "_boxContainer", SceneFile.RectChild(prefab, "BoxContainer"));
            SceneFile.Field(view, "_openNextButton", CashmanButton(prefab, "OpenNextBoxButton"));
            SceneFile.Field(view, "_openNextButtonText", SceneFile.RectChild(prefab, "OpenNextBoxText").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_myCollectionButton", CashmanButton(prefab, "MyCollectionButton"));
            SceneFile.Field(view, "_myCollectionButtonText", SceneFile.RectChild(prefab, "MyCollectionText").gameObject.AddComponent<TextMeshProUGUI>());

            GameObject box = UnityEngine.Core.Engine.CreateAsset("Box_1");
            box.AddComponent<RectTransform>();
            box.AddComponent<Image>();
            UnityEngine.Core.Engine.AddBundleAsset("collectables_boxes", "Box_1", box);

            // The effect that flies from the box to a revealed item.
            GameObject fx = UnityEngine.Core.Engine.CreateAsset("ExitBoxFX");
            fx.AddComponent<RectTransform>();
            Translation(fx, null);
            UnityEngine.Core.Engine.AddBundleAsset("collectables_boxes", "ExitBoxFX", fx);
        }

        // An effect that moves its picture towards its target (the one it is given, or one set by
        // the code), scaling and fading it.
        private static Component Translation(GameObject fx, RectTransform target)
        {
            Component translation = SceneFile.Script(fx, "SelneTia.JalraTo.Fx.FXTranslation");
            SceneFile.Field(translation, "_FXImage", fx.GetComponent<Image>() ?? fx.AddComponent<Image>());
            SceneFile.Field(translation, "_FXRectTransform", fx.GetComponent<RectTransform>());
            SceneFile.Field(translation, "_targetFXRectTransform", target);
            foreach (string curve in new[] { "_unlockedSizeAnimation", "_revealEffectAnimation", "_verticalDisplacementAnimation" })
            {
                SceneFile.Field(translation, curve, AnimationCurve.Linear(0f, 0f, 1f, 1f));
            }
            SceneFile.Field(translation, "_animationLengthInSeconds", 0.5f);
            SceneFile.Field(translation, "OnStartAnim", new UnityEngine.Events.UnityEvent());
            SceneFile.Field(translation, "OnFinishAnim", new UnityEngine.Events.UnityEvent());
            return translation;
        }

        // The items' art: the item card the album and a box's reveal make (its picture, frames,
        // stars and new badge), each rarity's frames, stars and effect, and the season's set's
        // configuration naming its items' pictures, all blank.
        private static void ItemArt()
        {
            GameObject item = UnityEngine.Core.Engine.CreateAsset("View_Collectables_Item");
            item.AddComponent<RectTransform>();
            SceneFile.Script(item, "SelneTia.JalraTo.Mvp.Presenters.Collectables.Items.ItemPresenter");
            Component view = SceneFile.Script(item, "SelneTia.JalraTo.Mvp.Views.Collectables.Items.ItemView");
            RectTransform art = SceneFile.RectChild(item, "ItemArt");
            Image picture = SceneFile.RectChild(art.gameObject, "ItemPicture").gameObject.AddComponent<Image>();
            SceneFile.Script(picture.gameObject, "SelneTia.JalraTo.Fx.UIAnimateMaterial");
            SceneFile.Field(view, "_itemImage", picture);
            SceneFile.Field(view, "NewBadge", SceneFile.RectChild(item, "NewBadge").gameObject);
            RectTransform stars = SceneFile.RectChild(item, "Stars");
            Component controller = SceneFile.Script(item, "ItemController");
            SceneFile.Field(controller, "_itemRectTransform", art);
            SceneFile.Field(controller, "_starsRectTransform", stars);
            SceneFile.Field(controller, "_unlockBackground", SceneFile.RectChild(item, "UnlockBackground").gameObject.AddComponent<Image>());
            SceneFile.Field(controller, "_unlockedSizeAnimation", AnimationCurve.Linear(0f, 1f, 1f, 1f));
            SceneFile.Field(controller, "_revealEffectAnimation", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            foreach (string unityEvent in new[] { "OnAwakeAnim", "OnStartAnim", "OnFinishAnim" })
            {
                SceneFile.Field(controller, unityEvent, new UnityEngine.Events.UnityEvent());
            }
            Component links = SceneFile.Script(item, "SelneTia.JalraTo.Views.Collectables.CollectablesItemContainerComponentReference");
            System.Collections.IList list = (System.Collections.IList)links.GetType().GetField("Links").GetValue(links);
            Component[] parts = { stars, SceneFile.RectChild(item, "LockedFrame").gameObject.AddComponent<Image>(), SceneFile.RectChild(item, "UnlockedFrame").gameObject.AddComponent<Image>() };
            string[] tags = { "StarsContainer", "LockedFrameImage", "UnlockedFrameImage" };
            for (int i = 0; i < parts.Length; i++)
            {
                object link = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Views.CollectablesItemContainerComponentLink"));
                Set(link, "Tag", tags[i]);
                Set(link, "TagID", Animator.StringToHash(tags[i]));
                Set(link, "Reference", parts[i]);
                list.Add(link);
            }
            UnityEngine.Core.Engine.AddBundleAsset("collectables_shared", "View_Collectables_Item", item);

            GameObject starsPrefab = UnityEngine.Core.Engine.CreateAsset("ItemStars");
            starsPrefab.AddComponent<RectTransform>();
            UnityEngine.Core.Engine.AddBundleAsset("collectables_shared", "ItemStars", starsPrefab);
            UnityEngine.Core.Engine.AddBundleAsset("collectables_shared", "ItemFrameLocked", BlankSprite());
            UnityEngine.Core.Engine.AddBundleAsset("collectables_shared", "ItemFrameUnlocked", BlankSprite());
            System.Type rarityType = SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Items.ItemRarityUIConfiguration");
            System.Array rarities = System.Array.CreateInstance(rarityType, 3);
            for (int i = 0; i < rarities.Length; i++)
            {
                object rarity = System.Activator.CreateInstance(rarityType);
                Set(rarity, "_rarity", i + 1);
                Set(rarity, "_lockedFrameSpriteAssetPath", "collectables_shared/ItemFrameLocked");
                Set(rarity, "_unlockedFrameSpriteAssetPath", "collectables_shared/ItemFrameUnlocked");
                Set(rarity, "_starsPrefab", "collectables_shared/ItemStars");
                Set(rarity, "_exitBoxFX", "collectables_boxes/ExitBoxFX");
                rarities.SetValue(rarity, i);
            }
            ScriptableObject database = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Items.ItemRarityConfigurationDatabase"));
            Set(database, "_configurations", rarities);
            UnityEngine.Core.Engine.AddBundleAsset("collectables_shared", "ItemRarityConfigurationDatabase", database);

            // The one set's configuration in its data bundle, its items' pictures in its texture bundle.
            ScriptableObject set = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Collectables.Sets.SetViewConfiguration"));
            List<string> pictures = new List<string>();
            foreach (string name in new[] { "Cherry", "Bell", "Seven", "Bar" })
            {
                UnityEngine.Core.Engine.AddBundleAsset("collectables_season_1_album_1_set_1_item_texture", name, BlankSprite());
                pictures.Add("collectables_season_1_album_1_set_1_item_texture/" + name);
            }
            Set(set, "_itemAssetPaths", pictures);
            // The set screen's background and character in the set's background texture bundle.
            foreach (string name in new[] { "Background", "Character" })
            {
                UnityEngine.Core.Engine.AddBundleAsset("collectables_season_1_album_1_set_1_background_texture", name, BlankSprite());
                Set(set, "_" + name.ToLowerInvariant() + "AssetPath", "collectables_season_1_album_1_set_1_background_texture/" + name);
            }
            UnityEngine.Core.Engine.AddBundleAsset("collectables_season_1_album_1_set_1_data", "SetConfiguration", set);
        }

        // The home screen's buttons over the album and the inventory: the trade button with the
        // duplicates text and the mark of a trade afforded, the state shown while trading is off,
        // the bubble telling the cheapest price, and the inventory and info buttons.
        private static void HomeScreenButtons(GameObject prefab)
        {
            GameObject buttons = SceneFile.RectChild(prefab, "HomeScreenButtons").gameObject;
            SceneFile.Script(buttons, "SelneTia.JalraTo.Mvp.Presenters.Collectables.CollectablesHomeScreenButtonsPresenter");
            Component view = SceneFile.Script(buttons, "SelneTia.JalraTo.Mvp.Views.Collectables.CollectablesHomeScreenButtonsView");
            Component trade = CashmanButton(buttons, "CollectablesTradeButton");
            SceneFile.Field(view, "_tradeButton", trade);
            SceneFile.Field(view, "_tradeButtonText", SceneFile.RectChild(trade.gameObject, "DuplicatesText").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_tradeMark", SceneFile.RectChild(trade.gameObject, "TradeMark").gameObject);
            SceneFile.Field(view, "_disableTradeState", SceneFile.RectChild(buttons, "TradeOff").gameObject);
            GameObject bubble = SceneFile.RectChild(buttons, "TradeBubble").gameObject;
            SceneFile.Field(view, "_tradeButtonBubble", bubble);
            SceneFile.Field(view, "_tradeMinStarsText", SceneFile.RectChild(bubble, "TradeMinPrice").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_tradeBubbleCloseButton", SceneFile.AddButton(bubble, "TradeBubbleCloseButton", null, null));
            SceneFile.Field(view, "_inventoryButton", CashmanButton(buttons, "CollectablesInventoryButton"));
            SceneFile.Field(view, "_infoButton", CashmanButton(buttons, "CollectablesInfoButton"));
        }

        // The trade of duplicates: the bar filling towards the tiers' markers (made from the
        // marker prefab in their container), the box of the tier traded for in its parent or the
        // coins, the texts, the trade button and its shine, the star flying off the balance, and
        // the animator playing the machine's clips in its base layer and the box's and coins' in
        // theirs; the back and exit buttons.
        private static void Trade()
        {
            Component view = StateView("ui/View_CollectablesTrade", "SelneTia.JalraTo.Mvp.Presenters.Collectables.TradePopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.TradePopupView");
            GameObject prefab = view.gameObject;
            List<string> clips = new List<string>();
            foreach (string trigger in new[] { "TradeEnter", "TradeExit", "Box_Trade/BoxEnter", "Box_Trade/TradeBox", "Box_Trade/BoxExit", "Coins_Trade/CoinsEnter", "Coins_Trade/TradeCoins", "Coins_Trade/CoinsExit" })
            {
                clips.Add(trigger + "=AnimationEventCallBack:" + trigger.Substring(trigger.IndexOf('/') + 1));
            }
            Clips(prefab, clips.ToArray());
            PopupButtons(view);
            Component button = CashmanButton(prefab, "TradeDuplicatesButton");
            SceneFile.Field(view, "_tradeButton", button);
            SceneFile.Field(view, "_buttonHighlightFx", Shine(button.gameObject));
            foreach (string text in new[] { "_tradeButtonText", "_tradeGuiBodyHeader", "_tradeGuiBodyReward", "_tradeBalanceText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, "T" + text.Substring(2)).gameObject.AddComponent<TextMeshProUGUI>());
            }
            SceneFile.Field(view, "_fillImage", SceneFile.RectChild(prefab, "TradeFill").gameObject.AddComponent<Image>());
            RectTransform box = SceneFile.RectChild(prefab, "TradeBox");
            SceneFile.Field(view, "_boxParentTransform", box);
            SceneFile.Field(view, "_markerContainer", SceneFile.RectChild(prefab, "TradeMarkers"));
            SceneFile.Field(view, "_coinFXObject", SceneFile.RectChild(prefab, "TradeCoinsFX").gameObject);
            SceneFile.Field(view, "_boxFXObject", SceneFile.RectChild(prefab, "TradeBoxFX").gameObject);
            SceneFile.Field(view, "_starTranslationFx", Translation(SceneFile.RectChild(prefab, "TradeStarFX").gameObject, box));
            SceneFile.Field(view, "_delayBeforeQualifyingMarkerAnimation", 0.5f);
            SceneFile.Field(view, "_qualifyingMarkerInitialAnimationInterval", 0.5f);
            SceneFile.Field(view, "_onBarFillStartSound", "audio/Coins Ascending Sequence Faster");

            // A tier's marker on the bar: its picture (which shines once afforded), price and the
            // effects of qualifying.
            GameObject marker = UnityEngine.Core.Engine.CreateAsset("Item_TradeScreen");
            RectTransform markerRect = marker.AddComponent<RectTransform>();
            Component markerView = SceneFile.Script(marker, "SelneTia.JalraTo.Mvp.Views.Collectables.Boxes.TradeBoxMarkerView");
            Image picture = SceneFile.RectChild(marker, "MarkerImage").gameObject.AddComponent<Image>();
            SceneFile.Field(markerView, "_image", picture);
            SceneFile.Field(markerView, "_text", SceneFile.RectChild(marker, "MarkerPrice").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(markerView, "_qualifyFX", Translation(SceneFile.RectChild(marker, "QualifyFX").gameObject, markerRect));
            SceneFile.Field(markerView, "_flashFX", Translation(SceneFile.RectChild(marker, "FlashFX").gameObject, markerRect));
            SceneFile.Field(markerView, "_blinkControl", Shine(picture.gameObject));
            UnityEngine.Core.Engine.AddBundleAsset("collectables_views", "Item_TradeScreen", marker);
        }

        // The shine sweeping over an image, on its own material, still until the code plays it.
        private static Component Shine(GameObject target)
        {
            Image image = target.GetComponent<Image>() ?? target.AddComponent<Image>();
            image.material = new Material((Shader)null);
            Component shine = SceneFile.Script(target, "SelneTia.JalraTo.Fx.UIAnimateMaterialBlink");
            SceneFile.Field(shine, "_isPlaying", false);
            return shine;
        }

        // The result of a trade: its coins alone with the multiplier, or the box with its tier's
        // name and picture beside the coins; the collect button with its text, the coins' burst
        // and the animator playing the result's clips.
        private static void TradeResult()
        {
            Component view = StateView("ui/View_CollectablesTradeResult", "SelneTia.JalraTo.Mvp.Presenters.Collectables.TradeResultPopupPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.TradeResultPopupView");
            GameObject prefab = view.gameObject;
            Clips(prefab, "SingleItemEnter=AnimationEventCallBack:SingleItemEnter", "SingleItemExit=AnimationEventCallBack:SingleItemExit",
                "DualItemEnter=AnimationEventCallBack:DualItemEnter", "DualItemExit=AnimationEventCallBack:DualItemExit", "Multiplier/StartTradeMultiplier=AnimationEventCallBack:StartTradeMultiplier");
            Button collect = SceneFile.AddButton(prefab, "TradeResultCollectButton", null, null);
            SceneFile.Field(view, "_collectButton", collect);
            SceneFile.Field(view, "_buttonText", SceneFile.RectChild(collect.gameObject, "Text").gameObject.AddComponent<TextMeshProUGUI>());
            RectTransform root = SceneFile.RectChild(prefab, "TradeResultScale");
            SceneFile.Field(view, "_uiScaleRoot", root);
            GameObject single = SceneFile.RectChild(root.gameObject, "SingleReward").gameObject;
            SceneFile.Field(view, "_singleRewardGameObject", single);
            SceneFile.Field(view, "_coinsValueSingleRewardText", SceneFile.RectChild(single, "Coins").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_coinsSingleRewardImage", SceneFile.RectChild(single, "CoinsImage").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_multiplierText", SceneFile.RectChild(single, "Multiplier").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_coinBurst", CoinBurst(root.gameObject));
            GameObject dual = SceneFile.RectChild(root.gameObject, "DualReward").gameObject;
            SceneFile.Field(view, "_dualRewardGameObject", dual);
            SceneFile.Field(view, "_coinsValueDualRewardText", SceneFile.RectChild(dual, "Coins").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_coinsDualRewardImage", SceneFile.RectChild(dual, "CoinsImage").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_boxTierText", SceneFile.RectChild(dual, "BoxTier").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_boxImage", SceneFile.RectChild(dual, "BoxImage").gameObject.AddComponent<Image>());
        }

        // The feature's information page over the album or the inventory, with its back and exit
        // buttons (named apart from theirs, which stay under it).
        private static void Info()
        {
            Component view = StateView("ui/View_CollectablesInfo", "SelneTia.JalraTo.Mvp.Presenters.Collectables.InfoPresenter", "SelneTia.JalraTo.Mvp.Views.Collectables.InfoView");
            SceneFile.Field(view, "_backButton", CashmanButton(view.gameObject, "InfoBackButton"));
            SceneFile.Field(view, "_exitCollectablesButton", CashmanButton(view.gameObject, "InfoExitButton"));
        }

        // A collectables popup's way back and out of the feature.
        private static void PopupButtons(Component view)
        {
            SceneFile.Field(view, "_backButton", CashmanButton(view.gameObject, "CollectablesBackButton"));
            SceneFile.Field(view, "_exitCollectablesButton", CashmanButton(view.gameObject, "CollectablesExitButton"));
        }

        // The collectables scene the feature's loader loads from its bundle.
        private static void BuildCollectablesScene()
        {
            SceneFile.Root("CollectablesScene");
        }

        // A button of the game's own kind, its Image its target graphic.
        private static Component CashmanButton(GameObject parent, string name)
        {
            RectTransform child = SceneFile.RectChild(parent, name);
            Component button = SceneFile.Script(child.gameObject, "SelneTia.JalraTo.UI.CashmanButton");
            ((Button)button).targetGraphic = child.gameObject.AddComponent<Image>();
            return button;
        }

        // The lobby's missions button: its progress bars and label, and the animator its states play.
        private static void MissionsBar(GameObject lobby)
        {
            GameObject bar = SceneFile.RectChild(lobby, "MissionsBar").gameObject;
            bar.AddComponent<Animator>();
            SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Views.CashmanMissionProgressAnimationManager");
            SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Presenters.CashmanMissionProgressPresenter");
            Component view = SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Views.CashmanMissionProgressView");
            SceneFile.Field(view, "_missionProgressBars", new[] { SceneFile.RectChild(bar, "MissionsProgress").gameObject.AddComponent<Image>() });
            SceneFile.Field(view, "_buttonMissions", SceneFile.AddButton(bar, "MissionsButton", null, null));
            SceneFile.Field(view, "_labelText", SceneFile.RectChild(bar, "MissionsLabel").gameObject.AddComponent<TextMeshProUGUI>());
            SceneFile.Field(view, "_labelShadowText", SceneFile.RectChild(bar, "MissionsLabelShadow").gameObject.AddComponent<TextMeshProUGUI>());
        }

        // The missions screen: the mission's progress, time and texts, the scroll list its
        // objectives are made in, its rewards, the collect and close buttons, and the animator
        // whose clips tell the view each state has played.
        private static void Missions()
        {
            Component view = StateView(MissionsView, "SelneTia.JalraTo.Mvp.Presenters.CashmanMissionPresenter", "SelneTia.JalraTo.Mvp.Views.CashmanMissionView");
            GameObject prefab = view.gameObject;
            SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Views.CashmanMissionAnimationManager");
            Clips(prefab, "LOADED=AnimationEventCallBack:LOADED", "COLLECT=AnimationEventCallBack:COLLECT", "COLLECT_OPEN=AnimationEventCallBack:COLLECT_OPEN",
                "COLLECT_CLOSE=AnimationEventCallBack:COLLECT_CLOSE", "COLLECTED=CashmanAnimationTriggerCoinBurstIfRequired AnimationEventCallBack:COLLECTED");
            SceneFile.Field(view, "_missionProgress", SceneFile.RectChild(prefab, "MissionProgress").gameObject.AddComponent<Image>());
            foreach (string text in new[] { "_missionProgressText", "_missionTimeLeftText", "_missionsDescriptionText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, text.Substring(1)).gameObject.AddComponent<TextMeshProUGUI>());
            }
            SceneFile.Field(view, "_collectButton", SceneFile.AddButton(prefab, "MissionCollectButton", null, null));
            SceneFile.Field(view, "_buttonClose", SceneFile.AddButton(prefab, "MissionCloseButton", null, null));
            SceneFile.Field(view, "_missionObjective", MissionObjective());
            SceneFile.Field(view, "_scrollListContoller", ScrollList(prefab, "Objectives"));
            SceneFile.Field(view, "_coinRewardsContainer", SceneFile.RectChild(prefab, "CoinRewards").gameObject);
            GameObject gameRewards = SceneFile.RectChild(prefab, "GameRewards").gameObject;
            SceneFile.Field(view, "_gameRewardContainers", new[] { SceneFile.RectChild(gameRewards, "GameReward").gameObject });
            SceneFile.Field(view, "_qualifyingGameContainerPrefab", GameContainer("QualifyingGame"));
            SceneFile.Field(view, "_rewardGameContainerPrefab", GameContainer("RewardGame"));
            GameObject qualifying = SceneFile.RectChild(prefab, "QualifyingGames").gameObject;
            SceneFile.Field(view, "_qualifyingMainContainer", qualifying);
            SceneFile.Field(view, "_qualifyingContainer", SceneFile.RectChild(qualifying, "Games").gameObject);
            GameObject coinReward = SceneFile.RectChild(prefab, "MissionCoinReward").gameObject;
            coinReward.AddComponent<TextMeshProUGUI>();
            SceneFile.Field(view, "_missionCoinRewardTextObject", coinReward);
            SceneFile.Field(view, "_coinBurst", CoinBurst(prefab));
            SceneFile.Field(view, "_loadingCullGroup", SceneFile.Script(SceneFile.RectChild(prefab, "Loading").gameObject, "SelneTia.JalraTo.UI.CullGroup"));
            SceneFile.Field(view, "_uiRootCanvasGroup", prefab.AddComponent<CanvasGroup>());

            // The objectives' icons by objective type: none of the stand-in's art.
            SceneFile.Asset(ObjectiveIcons, "SelneTia.JalraTo.Data.Jackpot2D.MissionObjectiveIconConfigurationDatabase");
            Set(Resources.Load<ScriptableObject>(ObjectiveIcons), "ObjectiveIcons", System.Array.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Missions.MissionObjectiveIconTuple"), 0));
        }

        // One objective of the missions screen: its icon, text, progress fill, reward, percentage,
        // the collect button of a completed objective and the mark of a collected one; the
        // objects each of its states shows.
        private static GameObject MissionObjective()
        {
            GameObject prefab = UnityEngine.Core.Engine.CreateAsset("MissionObjective");
            prefab.AddComponent<RectTransform>();
            SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Presenters.CashmanMissionObjectivePresenter");
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Views.CashmanMissionObjectiveView");
            SceneFile.Field(view, "_objectiveTypeSprite", SceneFile.RectChild(prefab, "ObjectiveIcon").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_objectiveText", SceneFile.RectChild(prefab, "ObjectiveText").gameObject.AddComponent<TextMeshProUGUI>());
            GameObject fill = SceneFile.RectChild(prefab, "ObjectiveProgress").gameObject;
            Image[] parts = new Image[3];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = SceneFile.RectChild(fill, "Part" + i).gameObject.AddComponent<Image>();
            }
            Component fillGroup = SceneFile.Script(fill, "SelneTia.JalraTo.UI.FilledImageLayoutGroup");
            SceneFile.Field(fillGroup, "_images", parts);
            SceneFile.Field(view, "_progressFill", fillGroup);
            SceneFile.Field(view, "_progressSpriteFill", new[] { BlankSprite(), BlankSprite(), BlankSprite() });
            SceneFile.Field(view, "_progressSpriteComplete", new[] { BlankSprite(), BlankSprite(), BlankSprite() });
            GameObject reward = SceneFile.RectChild(prefab, "ObjectiveCoinReward").gameObject;
            SceneFile.Field(view, "_coinRewardContainer", reward);
            SceneFile.Field(view, "_coinRewardText", SceneFile.RectChild(reward, "Value").gameObject.AddComponent<TextMeshProUGUI>());
            GameObject percentage = SceneFile.RectChild(prefab, "ObjectivePercentage").gameObject;
            SceneFile.Field(view, "_percentageContainer", percentage);
            SceneFile.Field(view, "_percentageText", SceneFile.RectChild(percentage, "Value").gameObject.AddComponent<TextMeshProUGUI>());
            GameObject collect = SceneFile.RectChild(prefab, "ObjectiveCollect").gameObject;
            SceneFile.Field(view, "_collectContainer", collect);
            SceneFile.Field(view, "_collectButton", SceneFile.AddButton(collect, "ObjectiveCollectButton", null, null));
            GameObject collected = SceneFile.RectChild(prefab, "ObjectiveCollected").gameObject;
            SceneFile.Field(view, "_collected", collected);
            SceneFile.Field(view, "ActiveState", Shown(new[] { percentage }, new[] { collect, collected }));
            SceneFile.Field(view, "LockedState", Shown(new GameObject[0], new[] { percentage, collect, collected }));
            SceneFile.Field(view, "CollectedState", Shown(new[] { collect }, new[] { percentage, collected }));
            SceneFile.Field(view, "TickedState", Shown(new[] { collected }, new[] { percentage, collect }));
            return prefab;
        }

        // A state of an objective: the objects it shows and those it hides.
        private static object Shown(GameObject[] shown, GameObject[] hidden)
        {
            System.Type itemType = SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.GameObjectActiveStateStateChangeItems");
            System.Array items = System.Array.CreateInstance(itemType, 2);
            for (int i = 0; i < 2; i++)
            {
                object item = System.Activator.CreateInstance(itemType);
                Set(item, "Elements", i == 0 ? shown : hidden);
                Set(item, "Active", i == 0);
                items.SetValue(item, i);
            }
            object state = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.CollectionStateStateChangeItems"));
            Set(state, "ActiveItems", items);
            return state;
        }

        // A game's picture in the missions screen: its button, image, name and lock, as its
        // components reference names them.
        private static GameObject GameContainer(string name)
        {
            GameObject prefab = UnityEngine.Core.Engine.CreateAsset(name);
            prefab.AddComponent<RectTransform>();
            Component links = SceneFile.Script(prefab, "SelneTia.JalraTo.Views.ComponentsReference");
            System.Collections.IList list = (System.Collections.IList)links.GetType().GetField("Links").GetValue(links);
            GameObject nameContainer = SceneFile.RectChild(prefab, "NameContainer").gameObject;
            nameContainer.SetActive(false);
            Component[] parts =
            {
                SceneFile.AddButton(prefab, name + "Button", null, null), SceneFile.RectChild(prefab, "Image").gameObject.AddComponent<Image>(),
                nameContainer.transform, SceneFile.RectChild(nameContainer, "GameNameText").gameObject.AddComponent<TextMeshProUGUI>()
            };
            string[] tags = { "Button", "Image", "NameContainer", "GameNameText" };
            for (int i = 0; i < parts.Length; i++)
            {
                object link = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Views.ComponentLink"));
                link.GetType().GetField("Tag").SetValue(link, tags[i]);
                link.GetType().GetField("Reference").SetValue(link, parts[i]);
                list.Add(link);
            }
            return prefab;
        }

        // A vertical scroll list with its content under it.
        private static Component ScrollList(GameObject parent, string name)
        {
            GameObject list = SceneFile.RectChild(parent, name).gameObject;
            ScrollRect scroll = list.AddComponent<ScrollRect>();
            RectTransform content = SceneFile.RectChild(list, "Content");
            content.gameObject.AddComponent<VerticalLayoutGroup>();
            scroll.content = content;
            scroll.horizontal = false;
            return SceneFile.Script(list, "SelneTia.JalraTo.Mvp.Views.ScrollListContoller");
        }

        // The lobby's notifications: the banners' container, which makes each from its prefab,
        // and the queue that shows the queued ones one at a time.
        private static void LobbyNotifications(GameObject lobby)
        {
            GameObject container = SceneFile.RectChild(lobby, "Notifications").gameObject;
            SceneFile.Script(container, "SelneTia.CyleBex.Integration.Downloader.DownloaderComponent");
            // The presenter and view require each other: adding the presenter adds its view.
            SceneFile.Script(container, "SelneTia.JalraTo.Mvp.Presenters.Notifications.NotificationsContainerPresenter");
            Component view = container.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.Jackpots.NotificationsContainerView"));
            object prefabs = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.Jackpots.NotificationPrefabs"));
            Set(prefabs, "BonusNotificationPrefab", Banner("BonusNotification"));
            object jackpots = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotNotificationPrefabs"));
            foreach (string kind in new[] { "MultiTier", "Sap", "Single", "Wap", "LightningLink" })
            {
                Set(jackpots, kind + "JackpotNotificationPrefab", Banner("JackpotNotification"));
            }
            Set(prefabs, "RegularJackpotNotifications", jackpots);
            Set(prefabs, "HighLimitJackpotNotifications", jackpots);
            // The missions' banners, a completed objective's and a completed mission's: their art alone.
            object missions = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Views.Jackpots.MissionNotificationPair"));
            Set(missions, "ObjectiveCompleted", Banner("ObjectiveCompletedNotification", false));
            Set(missions, "MissionCompleted", Banner("MissionCompletedNotification", false));
            Set(prefabs, "MissionNotification", missions);
            SceneFile.Field(view, "Prefabs", prefabs);

            GameObject queue = SceneFile.RectChild(lobby, "NotificationsQueue").gameObject;
            SceneFile.Script(queue, "SelneTia.JalraTo.Mvp.Presenters.Notifications.NotificationsQueuePresenter");
            SceneFile.Script(queue, "SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable.NotificationsQueueView");
        }

        // A win banner: its picture and texts (where it has them); tapping it dismisses it.
        private static GameObject Banner(string name, bool texts = true)
        {
            GameObject prefab = UnityEngine.Core.Engine.CreateAsset(name);
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>();
            prefab.AddComponent<Button>();
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Views.Jackpots.NotificationView");
            SceneFile.Field(view, "Image", SceneFile.RectChild(prefab, "Picture").gameObject.AddComponent<Image>());
            foreach (string text in texts ? new[] { "HeaderText", "BodyText", "FooterText" } : new string[0])
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, text).gameObject.AddComponent<Text>());
            }
            return prefab;
        }

        private static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        }

        // A serialized field of an object that is no script (a serializable class or an asset).
        private static void Set(object target, string name, object value)
        {
            for (System.Type type = target.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            Debug.LogWarning(string.Format("The serialized field {0} of {1} is gone; its value is dropped.", name, target.GetType().FullName));
        }

        /// <summary>
        /// The animator of a prefab's art, as Animated makes it, whose events may carry a
        /// parameter: "Function:Parameter"; a state of a layer other than the base one is
        /// "Layer/Trigger=…".
        /// </summary>
        private static void Clips(GameObject target, params string[] states)
        {
            Animator animator = target.GetComponent<Animator>() ?? target.AddComponent<Animator>();
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            foreach (string state in states)
            {
                string[] parts = state.Split('=');
                List<AnimationEvent> events = new List<AnimationEvent>();
                foreach (string function in parts[1].Split(' '))
                {
                    string[] call = function.Split(':');
                    events.Add(new AnimationEvent { functionName = call[0], stringParameter = call.Length > 1 ? call[1] : null, time = 0.5f * (events.Count + 1) });
                }
                AnimationClip clip = new AnimationClip();
                clip.events = events.ToArray();
                string[] layer = parts[0].Split('/');
                if (layer.Length > 1)
                {
                    controller.AddState(layer[0], layer[1], clip);
                }
                else
                {
                    controller.AddState(parts[0], clip);
                }
            }
            animator.runtimeAnimatorController = controller;
        }
    }
}
