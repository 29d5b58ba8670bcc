/*
 * A rectangle as position and size in floats, fixed once constructed; values are stored as given,
 * with no check on negative sizes.
 */
namespace SelneTia.CyleBex.Core.Types
{
    public interface IRect
    {
        float X { get; }
        float Y { get; }
        float Width { get; }
        float Height { get; }
    }

    public class Rect : IRect
    {
        public Rect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
    }
}
