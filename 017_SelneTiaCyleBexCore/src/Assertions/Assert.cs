namespace SelneTia.CyleBex.Core.Assertions
{
    using System.Collections;
    using Logging;

    /// <summary>
    /// Checks of what the code takes for granted. A failed check is logged as an error and the
    /// caller goes on, so code that copes with the bad value (a zero count, say) still runs.
    /// </summary>
    public static class Assert
    {
        public static void IsNotNull(object value)
        {
            if (value == null)
            {
                Fail("Expected a value, got null");
            }
        }

        public static void HasContents(IEnumerable values)
        {
            if (values == null || !values.GetEnumerator().MoveNext())
            {
                Fail("Expected contents, got none");
            }
        }

        public static void IsEqual(int expected, int actual)
        {
            if (expected != actual)
            {
                Fail(string.Format("Expected {0}, got {1}", expected, actual));
            }
        }

        public static void IsNotEqual(int unexpected, int actual)
        {
            if (unexpected == actual)
            {
                Fail(string.Format("Expected anything but {0}", unexpected));
            }
        }

        private static void Fail(string message)
        {
            Log.Error(typeof(Assert).Name, "Assertion failed: {0}", message);
        }
    }
}
