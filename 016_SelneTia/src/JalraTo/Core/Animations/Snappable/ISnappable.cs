/*
 * A snappable item whose completion event passes itself, so one handler can serve many items.
 */
using System;

namespace JalraTo.Core.Animations.Snappable
{
  public interface ISnappable
  {
    void Snap();

    event Action<ISnappable> OnSnappableComplete;
  }
}
