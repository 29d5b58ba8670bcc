// Stands in for the New Relic Unity agent: the timer that measures a traced method or network request.
using System;

/// <summary>
/// Starts when made; Stop fixes the end once.
/// </summary>
public class Timer
{
    private readonly DateTime _start = DateTime.UtcNow;
    private DateTime? _end;

    public void Stop()
    {
        if (_end == null)
        {
            _end = DateTime.UtcNow;
        }
    }
}
