/*
 * Extends the three-item Tuple with a settable fourth item. Only code in the same assembly can
 * construct it, and ToString appends the fourth item's type and value to the base text.
 */
namespace SelneTia.JalraTo.Core
{
  public class Tuple<T1, T2, T3, T4> : Tuple<T1, T2, T3>
  {
      private T4 _fourth;

      internal Tuple(T1 first, T2 second, T3 third, T4 forth)
          : base(first, second, third)
      {
          _fourth = forth;
      }

      public T4 Forth
      {
          get { return _fourth; }
          set { _fourth = value; }
      }

      public override string ToString()
      {
            string fourth = string.Format("[Type:{0} Value:{1}]", typeof(T4), _fourth);
            return string.Format("{0} {1}", base.ToString(), fourth);
      }
  }
}
