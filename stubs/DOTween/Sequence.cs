// Stand-in for DOTween's Sequence (DG.Tweening): tweens, intervals and callbacks played one after another on one clock.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;

        internal Sequence()
        {
        }

        internal override float LoopDuration
        {
            get { return _duration; }
        }

        /// <summary>Plays `tween` (its delay included) after everything appended so far.</summary>
        public Sequence Append(Tween tween)
        {
            // Unlike DOTween, which refuses a tween already nested in another sequence and any
            // append once the sequence has started, this stub checks neither.
            if (tween == null || !isActive)
            {
                return this;
            }
            tween.isNested = true;
            _items.Add(new Item { at = _duration, tween = tween });
            _duration += tween.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (isActive)
            {
                _duration += interval;
            }
            return this;
        }

        /// <summary>Calls `callback` once the sequence reaches the end of what is appended so far.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null && isActive)
            {
                _items.Add(new Item { at = _duration, callback = callback });
            }
            return this;
        }

        internal override void Render(int fromLoop, float fromPosition, int loop, float position, bool atEnd)
        {
            for (int l = fromLoop; l <= loop; l++)
            {
                if (l > fromLoop)
                {
                    RewindItems();
                }
                bool loopEnds = l < loop || atEnd;
                RunItems(loopEnds ? _duration : position, loopEnds);
                if (!isActive)
                {
                    return;
                }
            }
        }

        /// <summary>Runs every item due by `upTo` seconds into the loop, in the order appended.</summary>
        private void RunItems(float upTo, bool loopEnds)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Item item = _items[i];
                if (item.at > upTo && !loopEnds)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        item.callback();
                    }
                }
                else
                {
                    item.tween.GoTo(upTo - item.at, loopEnds);
                }
                if (!isActive)
                {
                    return;
                }
            }
        }

        private void RewindItems()
        {
            foreach (Item item in _items)
            {
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.Rewind();
                }
            }
        }

        /// <summary>Killing a sequence kills the tweens in it.</summary>
        internal override void OnKilled()
        {
            foreach (Item item in _items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill(false);
                }
            }
        }
    }
}
