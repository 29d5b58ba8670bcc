// Stand-in for UnityEngine.Assertions.Assert (Unity engine): only the switch callers set.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions;
    }
}
