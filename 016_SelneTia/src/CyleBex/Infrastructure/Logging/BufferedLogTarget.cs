/*
 * Keeps the latest log messages in a fixed-size ring buffer owned by one lazily created instance.
 * Capacity can change only until Instance is first read, and Log overwrites the oldest slot once
 * the buffer is full. Buffer returns a copy ordered newest first.
 */
using SelneTia.CyleBex.Core.Logging;
using System;
using SelneTia.CyleBex.Infrastructure.Logging;

namespace SelneTia.CyleBex.Infrastructure.Logging
{
  public class BufferedLogTarget : ILogTarget
  {
    private const uint DefaultCapacity = 25;
    private static uint _capacity = DefaultCapacity;
    private static BufferedLogTarget _instance;
    /// <summary>
    /// A negative value disables truncation; with 10, a 40-character error keeps its first 10
    /// characters.
    /// </summary>
    public static int ErrorTruncationLength = -1;
    
    private readonly string[] _buffer;
    private uint _entryIndex;
    private uint _entryCount;

    private BufferedLogTarget()
    {
    }

    private BufferedLogTarget(uint capacity)
    {
      _buffer = new string[capacity];
    }

    /// <summary>
    /// Use to set the capacity of the buffer. Capacity is locked once the target is initialized.
    /// </summary>
    public static uint Capacity
    {
      get { return _capacity; }
      set
      {
        // Later assignments are silently ignored.
        if (_instance == null)
        {
          _capacity = value;
        }
      }
    }

    public static BufferedLogTarget Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new BufferedLogTarget(Capacity);
        }
        return _instance;
      }
    }

    public static string[] Buffer
    {
      get { return Instance.FormattedBuffer; }
    }

    public static bool IsAvailable
    {
      get { return (_instance != null); }
    }

    private string[] FormattedBuffer
    {
      get
      {
        string[] buffer;
        // Before wrapping, slots 0 to count-1 hold entries oldest first. After wrapping, the
        // oldest sits at _entryIndex: with capacity 25 and index 3, slots 3–24 are copied, then
        // 0–2.
        if (_entryCount < _capacity)
        {
          buffer = new string[_entryCount];
          Array.Copy(_buffer, buffer, _entryCount);
        }
        else
        {
          buffer = new string[_capacity];
          Array.Copy(_buffer, _entryIndex, buffer, 0, _capacity - _entryIndex);
          Array.Copy(_buffer, 0, buffer, _capacity - _entryIndex, _entryIndex);
        }
        Array.Reverse(buffer);
        return buffer;
      }
    }

    public void Log(String message, LogLevel logLevel, object source = null, long timestamp = 0)
    {
      _buffer[_entryIndex] = (logLevel == LogLevel.Error && ErrorTruncationLength >= 0 && message.Length > ErrorTruncationLength)
                               ? message.Remove(ErrorTruncationLength)
                               : message;
      _entryIndex = (_entryIndex + 1) % _capacity;
      // This keeps counting past capacity; it is only compared against it.
      _entryCount++;
    }
  }
}
