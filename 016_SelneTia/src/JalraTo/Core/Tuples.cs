/*
 * Small mutable tuples of two and three values, with a static Create that lets the compiler infer
 * their element types. The three-value tuple derives from the two-value one and adds a third
 * field, and its ToString extends the base text. Constructors are internal, so code outside the
 * assembly builds tuples only through Create.
 */
namespace SelneTia.JalraTo.Core
{
  /// <summary>
  /// Builds the tuples below with the element types taken from the arguments.
  /// </summary>
  public static class Tuple
  {
      public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second)
      {
          return new Tuple<T1, T2>(first, second);
      }

      public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third)
      {
          return new Tuple<T1, T2, T3>(first, second, third);
      }

      public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 first, T2 second, T3 third, T4 forth)
      {
          return new Tuple<T1, T2, T3, T4>(first, second, third, forth);
      }
  }

  public class Tuple<T1, T2>
  {
      private T1 _first;
      private T2 _second;

      internal Tuple(T1 first, T2 second)
      {
          _first = first;
          _second = second;
      }

      /// <summary>
      /// Unlike System.Tuple, the elements have setters, so any holder of a shared tuple can change
      /// it in place.
      /// </summary>
      public T1 First
      {
          get { return _first; }
          set { _first = value; }
      }

      public T2 Second
      {
          get { return _second; }
          set { _second = value; }
      }

      /// <summary>
      /// "[Type:T1 Value:v1] [Type:T2 Value:v2]".
      /// </summary>
      public override string ToString()
      {
            // Each part gives the full type name and the value. For example, Tuple.Create(3, "ab")
            // gives "[Type:System.Int32 Value:3] [Type:System.String Value:ab]". A null value
            // prints nothing after "Value:".
            string first = string.Format("[Type:{0} Value:{1}]", typeof(T1), _first);
            string second = string.Format("[Type:{0} Value:{1}]", typeof(T2), _second);
            return string.Format("{0} {1}", first, second);
      }
  }

  /// <summary>
  /// Inheriting keeps First and Second in the base, so a three-value tuple can be passed where a
  /// Tuple&lt;T1, T2&gt; is expected.
  /// </summary>
  public class Tuple<T1, T2, T3> : Tuple<T1, T2>
  {
      private T3 _third;

      internal Tuple(T1 first, T2 second, T3 third)
          : base(first, second)
      {
          _third = third;
      }

      public T3 Third
      {
          get { return _third; }
          set { _third = value; }
      }

      public override string ToString()
      {
            string third = string.Format("[Type:{0} Value:{1}]", typeof(T3), _third);
            // Appends the third part to the base text. For example, Tuple.Create(1, 2, true) ends
            // with "[Type:System.Boolean Value:True]" after the two base parts.
            return string.Format("{0} {1}", base.ToString(), third);
      }
  }
}
