/*
 * Bundles a traced method's name, class and trace type with a newly created timer, and gives each
 * instance a sequence number as the string Hash.
 */
using SelneTia.CyleBex.Integration.NewRelic;

namespace SelneTia.CyleBex.Infrastructure.NewRelic
{
  public class NewRelicMethodInfo
  {
    /// <summary>
    /// Counter shared by all instances for the life of the process. It holds the number of
    /// instances built so far.
    /// </summary>
    private static ulong _uuid;

    public NewRelicMethodInfo(string methodName, string className, int type)
    {
      this.MethodName = methodName;
      this.ClassName = className;
      // Hash takes the value from before the increment, so the first instance gets "0" and the
      // second gets "1".
      ulong num = _uuid;
      _uuid = num + 1UL;
      ulong val = num;
      this.Hash = val.ToString();
      this.TraceType = type;
      this.Timer = NewRelicAgentSingleton.CreateTimer();
    }

    public string MethodName { get; private set; }

    public string ClassName { get; private set; }

    public ITimer Timer { get; private set; }

    public string Hash { get; private set; }

    public int TraceType { get; private set; }
  }
}
