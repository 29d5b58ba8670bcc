/*
 * Shows a three-slot carousel of game info views (previous, current and next game) inside a
 * ScrollSnap and reuses the three views as the player swipes. The presenter's category event
 * builds the pool once. When a scroll ends on an outer page, the presenter moves to the
 * neighbouring game, the pool rotates, and the reused view loads its new game while scrolling
 * waits for it. It also plays a jackpot sound chosen from a predicate table for the game in view.
 * That sound is updated from arrow presses, drags and scroll ends, and it stops when the state
 * exits.
 */
using UnityEngine;
using Libraries.UIExtensions;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Views.GameInfo;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Views
{
    public class GameInfoScrollerView : Mvp.Views.ViewBehaviour<GameInfoScrollerPresenter>, IExitStateHandler
    {
        /// <summary>
        /// Index 0 holds the previous game's view, 1 the current and 2 the next; rotation keeps
        /// this order matched to the presenter.
        /// </summary>
        private GameInfoView[] _gamePool;
        private ScrollSnap _scroller;

        [SerializeField]
        private GameObject _viewGameInfoPrefab;
        [SerializeField]
        private GameObject _viewGameInfoPrefabHiroller;
        [SerializeField]
        private GameObject _contents;

        /// <summary>
        /// Counts rotated views whose UpdateView has not yet reported back; scrolling and arrows
        /// are turned back on only once it reaches zero.
        /// </summary>
        private int _pendingViewsToUpdate;
        /// <summary>
        /// Frame of the last arrow press, so a drag interaction in the same frame does not override
        /// the audio the button already chose.
        /// </summary>
        private long _lastFrameButtonPressed;
        
        private const float LIGHTNING_LINK_SFX_VOLUME = 0.30f;
        private const float AUDIO_FADE_OUT_DURATION = 0.10f;
        private const float AUDIO_FADE_IN_DURATION = 0.35f;
        
        private bool _isPlayingJackpotSfx = false;
        
        private JackpotAudioInfo _currentJackpotAudio;
        /// <summary>
        /// Checked in order, and the first entry whose predicate matches the game's jackpot info is
        /// played; it holds one entry, for Lightning Link games.
        /// </summary>
        private JackpotAudioInfo[] _jackpotAudioPredicates = new []
        {
            new JackpotAudioInfo(
                jackpotInfo => jackpotInfo.HasLightningLink(),
                audioClipName: "Lighting Link",
                volume: LIGHTNING_LINK_SFX_VOLUME
            )
        };
        
        /// <summary>
        /// Ties a jackpot predicate to a clip name and volume; two instances count as equal when
        /// their clip names have the same hash code, though UpdateJackpotAudio compares by
        /// reference.
        /// </summary>
        public class JackpotAudioInfo
        {
            public readonly System.Func<IJackpotGameDecorator, bool> Predicate;
            public readonly string AudioClipName;
            public readonly float Volume;

            public JackpotAudioInfo(System.Func<IJackpotGameDecorator, bool> predicate, string audioClipName, float volume = 1f)
            {
                Predicate = predicate;
                AudioClipName = audioClipName;
                Volume = volume;
            }

            public override int GetHashCode()
            {
                return AudioClipName.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj is JackpotAudioInfo)
                {
                    return obj.GetHashCode() == GetHashCode();
                }
                return false;
            }
        }

        private void Awake()
        {
            // The presenter events are subscribed in Awake, so they are wired before the component
            // is first enabled.
            Presenter.InitGameScrollerWithCategory += InitScroller;
            Presenter.OnJackpotInfoChanged += UpdateJackpotAudio;
            _scroller = GetComponent<ScrollSnap>();
        }

        private void OnEnable()
        {
            // These handlers are added in OnEnable and removed in OnDisable, so they stay
            // subscribed once per enable.
            _scroller.OnScrollStarted += OnScrollStarted;
            _scroller.OnScrollEnded += OnScrollEnded;
            _scroller.OnInteractionStarted += OnInteractionStarted;
            _scroller.OnDragChangedPage += OnDragChangedPage;

            if (_scroller.nextButton)
                _scroller.nextButton.onClick.AddListener(NextButtonPressed);

            if (_scroller.prevButton)
                _scroller.prevButton.onClick.AddListener(PreviousButtonPressed);
        }

        private void OnDisable()
        {
            _scroller.OnScrollStarted -= OnScrollStarted;
            _scroller.OnScrollEnded -= OnScrollEnded;
            _scroller.OnInteractionStarted -= OnInteractionStarted;
            _scroller.OnDragChangedPage -= OnDragChangedPage;

            if (_scroller.nextButton)
                _scroller.nextButton.onClick.RemoveListener(NextButtonPressed);

            if (_scroller.prevButton)
                _scroller.prevButton.onClick.RemoveListener(PreviousButtonPressed);
        }
        
        public void OnExitState()
        {
            StopCurrentJackpotAudio();
        }

        private GameObject GetGameInfoPrefab(GameCategory category)
        {
            if (category == GameCategory.HighRollerRoom)
            {
                return _viewGameInfoPrefabHiroller;
            }
            return _viewGameInfoPrefab;
        }

        private void InitScroller(GameCategory category)
        {
            // Unsubscribes itself, so the pool is built only once even if the presenter raises the
            // event again.
            Presenter.InitGameScrollerWithCategory -= InitScroller;

            var gameInfoPrefab = GetGameInfoPrefab(category);
            _gamePool = new GameInfoView[3];
            // The current game's view is created first and given counter 0; the previous and next
            // views get 1 and 2.
            _gamePool[1] = InitGameInfoView(gameInfoPrefab, Presenter.CurrentGame, 0);
            _gamePool[0] = InitGameInfoView(gameInfoPrefab, Presenter.PreviousGame, 1);
            _gamePool[2] = InitGameInfoView(gameInfoPrefab, Presenter.NextGame, 2);

            for (int i = 0; i < 3; i++)
            {
                _gamePool[i].transform.SetParent(_contents.transform, false);
                _gamePool[i].gameObject.name = "GameInfo " + i;
            }

            // Only the middle view is visible at rest; the outer views are shown while a drag
            // reveals them.
            UpdateGameInfoVisibility(new[] { false, true, false });
            _scroller.enabled = true;

            PlayClip("Game Info Message Pop Up", 0f, false, AudioGroups.Sounds);
        }

        private GameInfoView InitGameInfoView(GameObject prefab, IGameConfiguration game, int gameInfoCounter)
        {
            GameObject go = Instantiate(prefab);
            GameInfoView gameInfoView = go.GetComponent<GameInfoView>();
            gameInfoView.LoadInitAssets(game, gameInfoCounter);
            return gameInfoView;
        }

        private void OnScrollStarted()
        {
            PlaySwipeSound();
        }

        private void OnScrollEnded()
        {
            // Landing on page 2 means the player moved forward. With a pool of previous, current
            // and next views, it becomes current, next, previous, and the old previous view is
            // reused for the new next game.
            if (_scroller.CurrentPage() == 2)
            {

                Presenter.NextItem();

                GameInfoView gamesInfo0 = _gamePool[0];
                _gamePool[0] = _gamePool[1];
                _gamePool[1] = _gamePool[2];
                _gamePool[2] = gamesInfo0;

                _pendingViewsToUpdate++;
                _gamePool[2].OnViewUpdated += OnViewUpdate;
                _gamePool[2].UpdateView(Presenter.NextGame);

                // RefreshList runs before the reused view finishes updating, so the pool is laid
                // out again at once, and OnViewUpdate later re-enables scrolling.
                RefreshList();
            }
            else if (_scroller.CurrentPage() == 0)
            {
                Presenter.PreviousItem();

                GameInfoView gamesInfo2 = _gamePool[2];
                _gamePool[2] = _gamePool[1];
                _gamePool[1] = _gamePool[0];
                _gamePool[0] = gamesInfo2;

                _pendingViewsToUpdate++;
                _gamePool[0].OnViewUpdated += OnViewUpdate;
                _gamePool[0].UpdateView(Presenter.PreviousGame);

                RefreshList();
            } 
            else
            {
                // Settling back on the middle page changes no game, so only the jackpot audio is
                // checked again.
                ForceUpdateJackpotAudio();
            }
        }

        private void OnViewUpdate()
        {
            _pendingViewsToUpdate--;

            // Clamped at zero so extra callbacks cannot leave the count negative.
            if (_pendingViewsToUpdate <= 0)
            {
                _scroller.SetScrollingEnabled(true);
                _scroller.SetArrowsEnabled(true);
                _pendingViewsToUpdate = 0;
            }

            // Every view's subscription is removed after any one reports back, so each reused view
            // must subscribe again before its next update.
            for (int i = 0; i < 3; i++)
            {
                _gamePool[i].OnViewUpdated -= OnViewUpdate;
            }
        }

        private void OnInteractionStarted(float change)
        {
            // A negative change reveals slot 0 (previous game) and a positive one reveals slot 2
            // (next game), with the middle always visible.
            UpdateGameInfoVisibility(new[] { (change < 0), true, (change > 0) });
            
            // If an arrow was pressed this frame, the button handler has already set the audio for
            // the target game, and reading the current page here would replace it.
            if (_lastFrameButtonPressed < Time.frameCount)
            {
                UpdateJackpotAudioOnDrag();
            }
        }
        
        private void OnDragChangedPage(int direction)
        {
            // A negative direction maps to page 0 (previous game); any other value maps to page 2
            // (next game).
            var page = direction < 0 ? 0 : 2;
            UpdateJackpotAudioOnDrag(page);
        }

        private void UpdateGameInfoVisibility(bool[] gamePoolIsVisible)
        {
            for (int i = 0; i < gamePoolIsVisible.Length; i++)
            {
                _gamePool[i].SetVisible(gamePoolIsVisible[i]);
            }
        }

        private void RefreshList()
        {
            for (int i = 0; i < 3; i++)
            {
                // Sibling order is made to match pool order, so the scroller lays out previous,
                // current and next from left to right.
                _gamePool[i].transform.SetSiblingIndex(i);
            }

            // Contents are reset to the origin before the scroller recomputes item positions and
            // sizes, so the new current game sits on the middle page.
            _contents.transform.localPosition = Vector3.zero;

            _scroller.UpdateListItemPositions();
            _scroller.UpdateListItemsSize();
            UpdateGameInfoVisibility(new[] { false, true, false });
        }
        
        private void NextButtonPressed()
        {
            _lastFrameButtonPressed = Time.frameCount;
            UpdateJackpotAudio(Presenter.GetNextGameJackpotInfo());
        }
        
        private void PreviousButtonPressed()
        {
            _lastFrameButtonPressed = Time.frameCount;
            UpdateJackpotAudio(Presenter.GetPreviousGameJackpotInfo());
        }
        
        private void PlaySwipeSound()
        {
            PlayClip("Swipe Between Game Info Pop Ups", 0f, false, AudioGroups.Sounds);
        }
        
        private void ForceUpdateJackpotAudio()
        {
            UpdateJackpotAudio(Presenter.GetCurrentGameJackpotInfo());
        }
        
        private void UpdateJackpotAudio(IJackpotGameDecorator jackpotGame)
        {
            JackpotAudioInfo sfx = null;
            
            // A null jackpot game leaves the choice empty, which stops any jackpot sound now
            // playing.
            if (jackpotGame != null)
            {
                for (int i = 0; i < _jackpotAudioPredicates.Length; i++)
                {
                    if (_jackpotAudioPredicates[i].Predicate(jackpotGame))
                    {
                        sfx = _jackpotAudioPredicates[i];
                        break;
                    }
                }
            }

            // Reference comparison means that moving between two Lightning Link games finds the
            // same entry and leaves its sound running without a restart.
            if (!ReferenceEquals(_currentJackpotAudio, sfx))
            {
                if (_currentJackpotAudio != null)
                {
                    StopCurrentJackpotAudio();
                }

                if (sfx != null)
                {
                    StartJackpotAudio(sfx);
                }
            }
        }
        
        private void UpdateJackpotAudioOnDrag(int? dir = null)
        {
            IJackpotGameDecorator jackpotGame = null;
            
            // An explicit page from a drag wins over the scroller's current page; a page outside 0
            // to 2 leaves the game null, which stops the jackpot sound.
            switch (dir ?? _scroller.CurrentPage())
            {
                case 0:
                {
                    jackpotGame = Presenter.GetPreviousGameJackpotInfo();
                    break;
                }
                case 1:
                {
                    jackpotGame = Presenter.GetCurrentGameJackpotInfo();
                    break;
                }
                case 2:
                {
                    jackpotGame = Presenter.GetNextGameJackpotInfo();
                    break;
                }
                default:
                    UnityEngine.Debug.LogWarning("Unhandled page index. Expected 0-2 inclusive. Got: " + _scroller.CurrentPage());
                    break;
            }

            UpdateJackpotAudio(jackpotGame);
        }

        private void StartJackpotAudio(JackpotAudioInfo jackpotAudioInfo)
        {
            // The entry is recorded before playing, so the next update can compare against it and
            // StopCurrentJackpotAudio knows which clip to fade.
            _currentJackpotAudio = jackpotAudioInfo;
            PlayClip(
                jackpotAudioInfo.AudioClipName,
                AUDIO_FADE_IN_DURATION,
                true,
                AudioGroups.Sounds,
                jackpotAudioInfo.Volume);
        }
        
        private void StopCurrentJackpotAudio()
        {
            if (_currentJackpotAudio != null)
            {
                // Fades the clip out over the short fade-out time and clears the current entry, so
                // a later start of the same entry is not skipped.
                StopClip(_currentJackpotAudio.AudioClipName, AUDIO_FADE_OUT_DURATION);
                _currentJackpotAudio = null;
            }
        }
    }
}
