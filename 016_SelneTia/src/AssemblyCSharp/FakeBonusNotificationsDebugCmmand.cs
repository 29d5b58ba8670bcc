/*
 * Declares an empty class with no base type and no members.
 */
namespace AssemblyCSharp
{
  using Selderen.CommandHandlerSystem;

  public class FakeBonusNotificationsDebugCmmand
  {
  }
}
