/*
 * Collectables model contract that extends ICollectablesModel. It holds the current album, the
 * duplicates balance, unopened boxes and a trade timer, together with feature flags for collection
 * and trading. It records tooltips already shown and tutorials already seen, in the same shape as
 * the store interfaces below. Auto-collected album and set rewards are checked one at a time and
 * consumed together. A current game payload can be set and cleared. The Impl namespace holds the
 * tutorial kinds and the season-versioned store contracts.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Data;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Collectables;

namespace SelneTia.JalraTo.Mvp.Models.Collectables
{
    public interface ICashmanCollectablesModel : ICollectablesModel
    {
        float LastAlbumScrollPosition { get; set; }
        ICollectablesExclusionPolicy CollectablesExclusionPolicy { get; set; }
        bool HasCurrentAlbum { get; }

        /// <summary>
        /// The trade state comes from one shared countdown timer, with a bindable completion flag
        /// and a TimeSpan until the next trade.
        /// </summary>
        ISharedCountdownTimer TradeInTimer { get; }
        BindableProperty<bool> IsTradeTimerComplete { get; }
        BindableProperty<IAlbum> CurrentAlbum { get; }
        BindableProperty<long> CurrentDuplicatesBalance { get; }
        BindableProperty<long> CurrentUnopenedBoxesCount { get; }
        /// <summary>
        /// Maps an int key to a long price for trading in duplicates.
        /// </summary>
        IDictionary<int, long> CurrentDuplicatesTradePrices { get; }
        IEnumerable<IBoxTierCount> CurrentUnopenedBoxes { get; }
        TimeSpan CurrentTimeUntilNextTrade { get; }

        BindableProperty<bool> IsCollectionFeatureEnabled { get; }

        BindableProperty<bool> IsTradingFeatureEnabled { get; }

        /// <summary>
        /// Rewards are checked per album or per set, but one call,
        /// ConsumeAndClearAutoCollectedRewards, consumes and clears all of them.
        /// </summary>
        bool HasAutoCollectedAlbumRewardToConsume(IAlbum album);
        bool HasAutoCollectedSetRewardToConsume(ISet set);
        void ConsumeAndClearAutoCollectedRewards();
        /// <summary>
        /// These methods have the same signatures as ISetTooltipShownStore; FirstVisitTooltipShown
        /// passes the affected set to its handlers.
        /// </summary>
        bool IsSetTooltipShown(ISet set);
        void RegisterTooltipShown(ISet set);
        event Action<ISet> FirstVisitTooltipShown;

        /// <summary>
        /// These methods have the same signatures as ICollectablesTutorialStateStore, keyed by
        /// TutorialType.
        /// </summary>
        bool IsTutorialSeen(TutorialType tutorialType);
        void RegisterTutorialSeen(TutorialType tutorialType);

        void SetAutoSyncPendingAlbumsEnabled(bool isAutoSyncEnabled);

        string RandomCollectablesLoadingMessage();

        /// <summary>
        /// The payload combines a game configuration, a tile and a coin denomination.
        /// SetCurrentGamePayload replaces it and ClearCurrentGamePayload empties it.
        /// </summary>
        ICurrentGamePayload CurrentGamePayload { get; }

        void SetCurrentGamePayload(ICurrentGamePayload currentGamePayload);

        void ClearCurrentGamePayload();
    }

    /// <summary>
    /// Policy configured from IInitData and read through IsExcluded.
    /// </summary>
    public interface ICollectablesExclusionPolicy
    {
        bool IsExcluded { get; }

        void Configure(IInitData initData);
    }

    // Persists the tutorial state through PlayerPrefs
    public interface ICollectablesTutorialStateStore : ISeasonVersionedData, IPlayerPrefsSerializableData
    {        
        bool IsTutorialSeen(TutorialType tutorialType);
        void RegisterTutorialSeen(TutorialType tutorialType);
    }

    namespace Impl
    {
        /// <summary>
        /// Keys for IsTutorialSeen and RegisterTutorialSeen on both the model and the tutorial
        /// store.
        /// </summary>
        public enum TutorialType
        {
            Album,
            Inventory,
            Trade,
        }

        /// <summary>
        /// Lets stored data carry the season it belongs to through SeasonId, so each store is tied
        /// to one collectables season.
        /// </summary>
        public interface ISeasonVersionedData
        {
            int SeasonId { get; }
        }        

        // Interface to manage Set tooltips shown during first visit.
        // PlayerPrefs will handle serialize/deserialize of the concrete type derived from this interface for you.
        public interface ISetTooltipShownStore : ISeasonVersionedData, IPlayerPrefsSerializableData
        {
            bool IsSetTooltipShown(ISet set);
            void RegisterTooltipShown(ISet set);
        }
    }
}
