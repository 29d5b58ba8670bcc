/*
 * Drives a shared countdown to the user's next trade, writing formatted text into DisplayTimer
 * once per real-time second. The coroutine runs only while there is at least one subscriber and
 * the model has a current album; adding or removing subscribers starts or stops it through
 * EvaluateShouldTick. At zero the coroutine ends, and OnTimerComplete disposes it and invokes the
 * end callback. _shouldTickTimer and _updateTimerCoroutine are the state shared by the start, tick
 * and dispose paths.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models;
using UnityEngine;
using SelneTia.Framework.Utilities;

#endregion

namespace SelneTia.Framework.Mvp.Models.Collectables
{
    public class CollectablesTradeInTimer : ISharedCountdownTimer
    {        
        readonly MutableBindableProperty<string> _displayTimer = new MutableBindableProperty<string>();
        public BindableProperty<string> DisplayTimer => _displayTimer;
        
        readonly ICashmanCollectablesModel _collectablesModel;
        private readonly TimerDisplayFormat _timerFormat;
        private readonly Action _onTradeInTimerEndCallback;
        private IEnumerator _updateTimerCoroutine;
        readonly HashSet<object> _subscribers = new HashSet<object>();
        private bool _shouldTickTimer;

        public CollectablesTradeInTimer(ICashmanCollectablesModel collectablesModel, TimerDisplayFormat timerFormat, Action onTradeInTimerEndCallback)
        {
            if (ReferenceEquals(null, collectablesModel))
            {
                throw new ArgumentException($"{nameof(CollectablesTradeInTimer)} - Argument {nameof(collectablesModel)} cannot be null", nameof(collectablesModel));
            }
            
            if (ReferenceEquals(null, timerFormat))
            {
                throw new ArgumentException($"{nameof(CollectablesTradeInTimer)} - Argument {nameof(timerFormat)} cannot be null", nameof(timerFormat));
            }
            
            _collectablesModel = collectablesModel;
            _timerFormat = timerFormat;
            _onTradeInTimerEndCallback = onTradeInTimerEndCallback;
            _shouldTickTimer = true;
        }

        public ITimerDisplayFormat TimerDisplayFormat => _timerFormat;
        
        BindableProperty<IAlbum> CurrentAlbum => _collectablesModel.CurrentAlbum;
        bool HasActiveAlbum => CurrentAlbum.Value != null;
        
        /// <summary>
        /// One real-time wait is created once and yielded on every tick, so the countdown is not
        /// slowed by Time.timeScale.
        /// </summary>
        private readonly CustomYieldInstruction _timerYield = new WaitForSecondsRealtime(1.0f);
        
        void ICountdownTimer.StartTimer() => StartTimer_Internal();

        void IDisposable.Dispose() => Dispose_Internal();
        
        private void Dispose_Internal()
        {
            _shouldTickTimer = true;
            // _updateTimerCoroutine is passed by ref, so the scheduler can write back to the field
            // that StartTimer_Internal tests for null. Resetting _shouldTickTimer first lets the
            // next coroutine loop again.
            CoroutineScheduler.Instance.DisposeCoroutine(ref _updateTimerCoroutine, CoroutineScheduler.CoroutineGroupType.AppGroup, true);
        }

        private void StartTimer_Internal()
        {
            // The null check stops a second coroutine from starting while one is held, and with no
            // current album nothing happens. If the time is already zero or less, completion runs
            // at once, so the callback fires without any display update.
            if (_updateTimerCoroutine == null && HasActiveAlbum)
            {
                if (_collectablesModel.CurrentTimeUntilNextTrade > TimeSpan.Zero)
                {
                    _updateTimerCoroutine = CoroutineScheduler.Instance.RunCoroutine(UpdateTimer(), CoroutineScheduler.CoroutineGroupType.AppGroup, onEndCallback: OnTimerComplete);
                }
                else
                {
                    OnTimerComplete();
                }
            }
        }

        public void Restart()
        {
            Dispose_Internal();
            EvaluateShouldTick();
        }
        
        private void OnTimerComplete()
        {
            Dispose_Internal();
            
            _onTradeInTimerEndCallback.Call();
        }

        private IEnumerator UpdateTimer()
        {
            do
            {
                // CeilToInt rounds partial seconds up; for example, 4.2 s shows as 5 and 0.3 s as
                // 1, so zero appears only once the time has fully run out.
                var countDown = Mathf.CeilToInt((float) _collectablesModel.CurrentTimeUntilNextTrade.TotalSeconds);

                if (countDown <= 0)
                {
                    // Clearing the flag keeps the zero display for one more tick before the loop
                    // exits and the coroutine's end callback runs OnTimerComplete.
                    _shouldTickTimer = false;
                    _displayTimer.Value = _timerFormat.FormatTimeAsCountdown(0);
                }
                else
                {
                    _displayTimer.Value = _timerFormat.FormatTimeAsCountdown(countDown);
                }
                
                yield return _timerYield;
            } while (_shouldTickTimer);
        }
        
        public void AddSubscriber(object subscriber)
        {
            // The HashSet ignores repeat adds, so a single removal drops a subscriber however
            // often it was added.
            _subscribers.Add(subscriber);
            EvaluateShouldTick();
        }

        public void RemoveSubscriber(object subscriber)
        {
            _subscribers.Remove(subscriber);
            EvaluateShouldTick();
        }

        private void EvaluateShouldTick()
        {
            if (_subscribers.Count > 0)
            {
                StartTimer_Internal();
            }
            else
            {
                Dispose_Internal();
            }
        }
    }
}
