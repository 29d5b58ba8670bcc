/// <summary>
/// Lets callers ask whether a named debug channel is switched on.
/// </summary>
public interface IDebuggerConfig
{
  bool IsChannelActive(string channel);
}
