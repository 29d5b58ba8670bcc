/*
 * Debug console commands for the collectables feature: one asks the collectables service to fetch
 * collectables, several dump the season's albums, sets and items to the Unity log, and several
 * reset saved tutorial and set-tooltip state and then raise a collectables error whose callback
 * restarts the application. Two more queue an action that opens the feature at the album or
 * inventory view. The logging commands share the IsSeasonConfigured guard. The open commands share
 * _openCollectablesAction, so only the most recently queued open action is tracked at any time.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Collectables
{
    using Debug = UnityEngine.Debug;
    using System;
    using System.Linq;

    using SelneTia.CyleBex.Domains.Collectables;
    using SelneTia.CyleBex.Integration.Collectables;

    using Framework.Debugging;
    using Framework.Mvp.Models.Application.Impl;

    using Mvp.Models.Actions;
    using Mvp.Models.Actions.Concrete.Common.Collectables;
    using Mvp.Models.Collectables;
    using Mvp.Models.Collectables.Impl;

    using Selderen.CommandHandlerSystem;

    using UnityEngine;

    public class CollectablesDebugCommands : DebugCommand
    {
        /// <summary>
        /// Set in EnqueueOpenCollectablesAction, and reset to null when that action completes, is
        /// cancelled or is replaced by a newer one.
        /// </summary>
        private IAction _openCollectablesAction;

        [CommandHandler(Group = "Collectables", Description = "GetCollectables call")]
        private void GetCollectables()
        {
            // Only triggers the service call; nothing here reads or logs a result.
            var service = CollectablesServiceFactory.GetOrCreateService(this.GetCoreTechContext());
            service.GetCollectables();
        }

        [CommandHandler(Group = "Collectables", Description = "Log All Model Info")]
        public void LogAll()
        {
            // Checking here means an unconfigured season logs one warning instead of three; once
            // the season is configured, each Log method repeats the check, which then just returns
            // true.
            if (!this.IsSeasonConfigured) 
                return;

            this.LogAlbums();
            this.LogSets();
            this.LogItems();
        }

        [CommandHandler(Group = "Collectables", Description = "Log Album Model Info")]
        private void LogAlbums()
        {
            if (!this.IsSeasonConfigured) 
                return;

            var albums = this.CollectablesModel.Season.Albums;

            Debug.Log("|--------- Albums ---------|");
            foreach (var album in albums)
            {
                Debug.Log(album);
            }
            Debug.Log("|--------------------------|");
        }

        [CommandHandler(Group = "Collectables", Description = "Log Set Model Info")]
        private void LogSets()
        {
            if (!this.IsSeasonConfigured) 
                return;

            // Sets are listed in album order and then in set order within each album, with no
            // sorting.
            var sets = this.CollectablesModel.Season.Albums
                .SelectMany(album => album.Sets);

            Debug.Log("|---------- Sets ----------|");
            foreach (var set in sets)
            {
                Debug.Log(set);
            }
            Debug.Log("|--------------------------|");
        }

        [CommandHandler(Group = "Collectables", Description = "Log Item Model Info")]
        private void LogItems()
        {
            if (!this.IsSeasonConfigured) 
                return;

            // Gathers items from every set of every album and sorts them by Id. For example, Ids 5
            // and 2 in one set and 3 in another are logged as 2, 3, 5; equal Ids are all kept.
            var items = this.CollectablesModel.Season.Albums
                .SelectMany(album => album.Sets.SelectMany(set => set.Items))
                .OrderBy(item => item.Id)
                .ToArray();

            Debug.Log("|---------- ItemStatuses ----------|");
            foreach (var itemStatus in items)
            {
                Debug.Log(itemStatus);
            }
            Debug.Log("|--------------------------|");
        }

        /// <summary>
        /// Reads the season flag on every access and logs a warning each time it is false, so every
        /// check of an unconfigured season writes one warning.
        /// </summary>
        private bool IsSeasonConfigured
        {
            get
            {
                if (!this.CollectablesModel.Season.IsConfigured)
                {
                    Debug.LogWarning("- Season Not Configured -");
                    return false;
                }

                return true;
            }
        }

        [CommandHandler(Group = "Collectables", Description = "Clear All Collectables Prefs Cache And Restart")]
        private void ClearAllCollectablesPrefsCacheAndRestart()
        {
            // Both stores are saved before the error is raised, so the restart offered afterwards
            // comes after the reset state has been written.
            this.ClearTutorialPrefs();
            this.ClearSetSeenPrefs();
            this.ThrowErrorWithRestart();
        }

        [CommandHandler(Group = "Collectables", Description = "Clear Set Seen Cache and Restart")]
        private void ClearSetSeenPrefsCacheAndRestart()
        {
            this.ClearSetSeenPrefs();
            this.ThrowErrorWithRestart();
        }

        private void ClearSetSeenPrefs()
        {
            // Resets the state by saving a newly constructed store, built with -1, rather than by
            // deleting anything; ClearTutorialPrefs follows the same pattern.
            var setTooltipShownStore = new SetTooltipShownStore(-1);
            setTooltipShownStore.Save();
        }

        [CommandHandler(Group = "Collectables", Description = "Clear Tutorials Seen Prefs Cache And Restart")]
        private void ClearTutorialPrefsCacheAndRestart()
        {
            this.ClearTutorialPrefs();
            this.ThrowErrorWithRestart();
        }

        private void ClearTutorialPrefs()
        {
            var tutorialStateStore = new CollectablesTutorialStateStore(-1);
            tutorialStateStore.Save();
        }

        private void ThrowErrorWithRestart()
        {
            // The restart is not immediate: RestartApplication is passed to ThrowError as the
            // callback that goes with GenericCollectablesError.
            this.ThrowError(
                CollectablesErrorModel.GenericCollectablesError,
                this.Get<ApplicationModel>().RestartApplication);
        }

        [CommandHandler(Group = "Collectables", Description = "Create Open Collectables Album Action")]
        private void OpenFeatureAtAlbumView()
        {
            var action = new OpenCollectablesFeatureAction(
                Data.Collectables.Payloads.CollectablesViewLocation.Album,
                ActionsPriorities.Default);
            
            this.EnqueueOpenCollectablesAction(action);
        }

        [CommandHandler(Group = "Collectables", Description = "Create Open Collectables Inventory Action")]
        private void OpenFeatureAtInventoryView()
        {
            var action = new OpenCollectablesFeatureAction(
                Data.Collectables.Payloads.CollectablesViewLocation.Inventory,
                ActionsPriorities.Default);

            this.EnqueueOpenCollectablesAction(action);
        }

        /// <summary>
        /// Handler for OnCompleted and OnCancelled. It ignores its argument, unhooks and forgets
        /// whichever action the field holds, and does nothing when the field is already null.
        /// </summary>
        private void ClearOpenCollectablesAction(IAction action)
        {
            if (this._openCollectablesAction != null)
            {
                this._openCollectablesAction.OnCompleted -= this.ClearOpenCollectablesAction;
                this._openCollectablesAction.OnCancelled -= this.ClearOpenCollectablesAction;
                this._openCollectablesAction = null;
            }
        }

        private void EnqueueOpenCollectablesAction(IAction action)
        {
            if (this._openCollectablesAction != null)
            {
                // Cancel runs before unhooking. If it raises OnCancelled at once, the handler has
                // already nulled the field, so the next call receives null and returns without
                // doing anything.
                this._openCollectablesAction.Cancel();
                this.ClearOpenCollectablesAction(this._openCollectablesAction);
            }

            this._openCollectablesAction = action;
            // Queued under the key "DebugOpenCollectables"; the completion and cancel handlers are
            // attached only after this call.
            this.ActionsModel.AddActionUnique(this._openCollectablesAction, "DebugOpenCollectables");

            this._openCollectablesAction.OnCompleted += this.ClearOpenCollectablesAction;
            this._openCollectablesAction.OnCancelled += this.ClearOpenCollectablesAction;
        }

        /// <summary>
        /// Both model properties fetch their model through Get on every access instead of caching
        /// it.
        /// </summary>
        private ICashmanCollectablesModel CollectablesModel { get { return Get<ICashmanCollectablesModel>(); } }

        private IActionsModel ActionsModel { get { return Get<IActionsModel>(); } }
    }
}
