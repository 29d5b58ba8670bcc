/*
 * Holds ISnappables that are still running and makes each finish on Snap. A snappable removes
 * itself when it raises its completion event. Purge drops the list without detaching the handlers.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace JalraTo.Core.Animations.Snappable
{
    public class Snapper
    {
        private List<ISnappable> _snappables = new List<ISnappable>();

        public void AddSnappable(ISnappable snappable)
        {
            if (!_snappables.Contains(snappable))
            {
                _snappables.Add(snappable);
                // Removing the handler before adding it keeps it from being attached twice.
                snappable.OnSnappableComplete -= OnSnappableCompleted;
                snappable.OnSnappableComplete += OnSnappableCompleted;
            }
        }

        private void OnSnappableCompleted(ISnappable snappable)
        {
            _snappables.Remove(snappable);
            snappable.OnSnappableComplete -= OnSnappableCompleted;
        }

        public void Snap()
        {
            while (_snappables.Count > 0)
            {
                ISnappable snappable = _snappables[0];
                // The handler is detached before Snap, so a completion raised during Snap cannot
                // change the list while the loop removes index 0.
                snappable.OnSnappableComplete -= OnSnappableCompleted;
                snappable.Snap();
                _snappables.RemoveAt(0);
            }
        }

        public void Purge()
        {
            _snappables.Clear();
        }
    }
}
