/*
 * A path sampled by GetPoint at a percentage. Width and Depth are settable, and PathLenght is
 * read-only.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Geometry
{
    public interface IPath
    {
        Point GetPoint(float perc);
        float Width { get; set; }
        float Depth { get; set; }
        float PathLenght { get;}
    }
}
