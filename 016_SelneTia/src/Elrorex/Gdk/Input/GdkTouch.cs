/*
 * Immutable record of one touch, holding an id, a position and a phase, all set in the
 * constructor.
 */
using UnityEngine;
using CodeTitans.JSon;

namespace Elrorex.Gdk.Input
{

public class GdkTouch
{
    public readonly int Id;
    public readonly float X;
    public readonly float Y;
    public readonly TouchPhase Phase;

    public GdkTouch(int id, float x, float y, TouchPhase phase)
    {
        Id = id;
        X = x;
        Y = y;
        Phase = phase;
    }

    /// <summary>
    /// The JSON holds only id, x and y; Phase is left out.
    /// </summary>
    public override string ToString()
    {
        JSonWriter writer = new JSonWriter();
        using (writer.WriteObject()) {
            writer.WriteMember("id", Id);
            writer.WriteMember("x", X);
            writer.WriteMember("y", Y);
        }

        string json = writer.ToString();
        return json;
    }
}

}
