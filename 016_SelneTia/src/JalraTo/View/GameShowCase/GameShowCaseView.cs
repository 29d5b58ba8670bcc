/*
 * Base view for a tile showcase driven by a GameShowCasePresenter. While enabled it listens to the
 * presenter and its game model. A category change either rebuilds the tiles or goes straight to
 * showing the carousel. Experience and unlock events refresh tile status. Subclasses supply
 * adding, removing and jackpot creation. Showing waits one frame, tells the presenter loading is
 * done, then animates or activates the showcase behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase
{
	public abstract class GameShowCaseView<T> : ViewBehaviour<T> where T : GameShowCasePresenter
	{
		public ShowCaseType showCaseType;

        [HideInInspector]
        public bool FlipTile = true;
        protected int TotalTileNumber;
		[HideInInspector]
		public float TileUIUnitDimension = 275;
        protected TileFactory Factory;

        /// <summary>
        /// Jackpot counters, set back to zero by TilesHasBeenLoaded before CreateJackpots runs.
        /// </summary>
        protected int CurrentJackpot;
        protected int TotalJackpot;

        protected GameShowCaseView() {}

        /// <summary>
        /// Builds the factory, then calls Init, whose base version only stores the type; derived
        /// views override both Awake and Init.
        /// </summary>
        public virtual void Awake() 
        {
            Factory = new TileFactory();

            Init(ShowCaseType.Default);
		}

        void OnDestroy()
        {
            InvalidateLambdas();
        }


        public virtual void Init(ShowCaseType showCaseType)
        {
            this.showCaseType = showCaseType;
        }

        /// <summary>
        /// Every subscription here is undone in OnDisable, so a view that is disabled and enabled
        /// again holds one handler per event; Presenter and its GameModel must be set before
        /// enabling.
        /// </summary>
        public void OnEnable()
        {
            Presenter.CurrentCategoryChange += OnCurrentCategoryChange;
            Presenter.UserExperienceChanged += OnUserExperienceChanged;
            Presenter.GameModel.GameUnlocked += OnGameUnlocked;
		}

		public void OnDisable()
		{
            Presenter.CurrentCategoryChange -= OnCurrentCategoryChange;
            Presenter.UserExperienceChanged -= OnUserExperienceChanged;
            Presenter.GameModel.GameUnlocked -= OnGameUnlocked;
		}

        /// <summary>
        /// Ignores its argument and acts only when the presenter has a showcase behaviour: it
        /// updates tile status at once, then schedules ForceUpdate as a coroutine in the lobby
        /// group.
        /// </summary>
        void OnUserExperienceChanged(IPlayerExperience playerExperience)
        {
            if (Presenter.ShowCaseBehaviour != null)
            {
                Presenter.ShowCaseBehaviour.UpdateTilesStatus();
                CoroutineScheduler.Instance.RunCoroutine(Presenter.ShowCaseBehaviour.ForceUpdate(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, null, null);
            }
        }

        void OnGameUnlocked(IGameConfiguration game)
        {
            // An unlocked game's tile reads its status again, as on a level change.
            OnUserExperienceChanged(null);
        }

        /// <summary>
        /// Rebuilds only on first population or when repopulation is requested; AddTiles runs
        /// inside the RemoveTiles callback, so removal completes first. Otherwise the existing
        /// tiles stay and the carousel is shown directly. Assumes ShowCaseBehaviour is set.
        /// </summary>
        void OnCurrentCategoryChange(IEnumerable<ITileConfiguration> tiles)
        {
            if (Presenter.ShowCaseBehaviour.FirstTime || Presenter.ShowCaseBehaviour.RepopulateTiles)
            {
                RemoveTiles(() => {
                    AddTiles(tiles);
                });
            }
            else
            {
                CarouselCreationComplete();
            }
        }

        /// <summary>
        /// Subclasses call this once their tiles are in place.
        /// </summary>
        protected void TilesHasBeenLoaded()
        {
            CurrentJackpot = 0;
            TotalJackpot = 0;

            CreateJackpots();
        }

        protected abstract void CreateJackpots();
        public abstract void AddTiles(IEnumerable<ITileConfiguration> tiles);
        public abstract void RemoveTiles(Action callbackFunction);

        /// <summary>
        /// Virtual so subclasses can change how showing starts; the base version runs ShowCarousel
        /// in the lobby coroutine group.
        /// </summary>
        protected virtual void CarouselCreationComplete()
		{
			CoroutineScheduler.Instance.RunCoroutine(ShowCarousel(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, null, null);
		}

		IEnumerator ShowCarousel()
		{
			// Waits until the end of the frame, so work done this frame is finished before the
			// presenter hears that loading is complete.
			yield return new WaitForEndOfFrame();

			Presenter.TilesLoadingComplete();

			// With automatic animation, CarouselStartAnimationComplete is passed to Show as its
			// callback. Otherwise the behaviour is activated and the callback runs at once, so the
			// presenter is told on both paths.
			if (Presenter.AutomaticAnimationWhenTileHasBeenLoaded)
			{
				Presenter.ShowCaseBehaviour.Show(CarouselStartAnimationComplete, false, false);
			}
			else
			{
				Presenter.ShowCaseBehaviour.Activate(true);
				CarouselStartAnimationComplete();
			}
		}

		public virtual void CarouselStartAnimationComplete()
		{
            Presenter.CarouselStartAnimationComplete();
		}

		/// <summary>
		/// Keeps, in input order, only the configurations the factory says must be shown, in a new
		/// list. An empty input, or one with none accepted, gives an empty list. Needs Factory to
		/// be set, as Awake does.
		/// </summary>
		protected virtual IEnumerable<ITileConfiguration> FilterTiles(IEnumerable<ITileConfiguration> tiles)
		{
            List<ITileConfiguration> tilesRet = new List<ITileConfiguration>();

			foreach (var tileConfiguration in tiles)
			{
				if (Factory.HasToBeShowed(tileConfiguration))
                {
					tilesRet.Add(tileConfiguration);
				}
			}
                
            return tilesRet;
		}
	}
}
