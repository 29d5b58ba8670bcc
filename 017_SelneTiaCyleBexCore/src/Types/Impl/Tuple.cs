/*
 * Immutable tuple classes; each arity derives from the one below, so a three-item tuple is also an
 * ITuple<T1, T2> and an ITuple<T1>. Items are set only by constructors, each passing the earlier
 * items to its base.
 */
namespace SelneTia.CyleBex.Core.Types.Impl
{
    #region Standard Tuple classes
    internal class Tuple<T1> : ITuple<T1>
    {
        public Tuple(T1 p1)
        {
            Item1 = p1;
        }

        public T1 Item1 { get; private set; }
    }

    internal class Tuple<T1, T2> : Tuple<T1>, ITuple<T1, T2>
    {
        public Tuple(T1 p1, T2 p2)
            : base(p1)
        {
            Item2 = p2;
        }

        public T2 Item2 { get; private set; }
    }

    internal class Tuple<T1, T2, T3> : Tuple<T1, T2>, ITuple<T1, T2, T3>
    {
        public Tuple(T1 p1, T2 p2, T3 p3)
            : base(p1, p2)
        {
            Item3 = p3;
        }

        public T3 Item3 { get; private set; }
    }

    internal class Tuple<T1, T2, T3, T4> : Tuple<T1, T2, T3>, ITuple<T1, T2, T3, T4>
    {
        public Tuple(T1 p1, T2 p2, T3 p3, T4 p4)
            : base(p1, p2, p3)
        {
            Item4 = p4;
        }

        public T4 Item4 { get; private set; }
    }

    internal class Tuple<T1, T2, T3, T4, T5> : Tuple<T1, T2, T3, T4>, ITuple<T1, T2, T3, T4, T5>
    {
        public Tuple(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
            : base(p1, p2, p3, p4)
        {
            Item5 = p5;
        }

        public T5 Item5 { get; private set; }
    }

    /// <summary>
    /// Holds five items plus Rest, which must itself be a tuple, so longer tuples nest: seven items
    /// are five here plus a two-item Tuple as Rest.
    /// </summary>
    internal class Tuple<T1, T2, T3, T4, T5, TTuple> : Tuple<T1, T2, T3, T4, T5>,
        ITuple<T1, T2, T3, T4, T5, TTuple>
        where TTuple : ITuple
    {
        public TTuple Rest { get; private set; }

        public Tuple(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, TTuple rest)
            : base(p1, p2, p3, p4, p5)
        {
            Rest = rest;
        }
    }
    #endregion

}
