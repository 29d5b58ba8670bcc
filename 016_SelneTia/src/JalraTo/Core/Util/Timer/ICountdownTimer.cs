using System;

namespace SelneTia.JalraTo.Core.Util.Timer
{
    /// <summary>
    /// A countdown whose text is published through DisplayTimer once StartTimer runs; Dispose stops
    /// it.
    /// </summary>
    public interface ICountdownTimer : IDisposable
    {
        ITimerDisplayFormat TimerDisplayFormat { get; }
        BindableProperty<string> DisplayTimer { get; }
        void StartTimer();
    }

    /// <summary>
    /// A countdown shared by several views, each registering while it shows it.
    /// </summary>
    public interface ISharedCountdownTimer : ICountdownTimer
    {
        void AddSubscriber(object subscriber);
        void RemoveSubscriber(object subscriber);
        void Restart();
    }
}
