/*
 * A ComponentLink whose subclasses supply a fixed array of tag options.
 */
namespace SelneTia.JalraTo.Views
{
    public abstract class FixedTagOptionsComponentLink : ComponentLink
    {
        public abstract string[] TagOptions { get; }
    }
}
