/*
 * Sets text and colour on the first TextMesh found on this object or its children; the lookup runs
 * on first use and is cached. With no TextMesh found, both setters do nothing.
 */
using UnityEngine;

public class Text3DComponent : MonoBehaviour
{
    private TextMesh _textMesh;

    private TextMesh TextMesh
    {
        get
        {
            // Unity's null check makes the search run again on each access while no TextMesh is
            // found or after it has been destroyed.
            if (_textMesh == null)
            {
                _textMesh = GetComponentInChildren<TextMesh>();
            }

            return _textMesh;
        }
    }

    public void SetText(string text)
    {
        if (TextMesh != null)
        {
            TextMesh.text = text;
        }
    }

    public void SetColor(Color color)
    {
        if (TextMesh != null)
        {
            TextMesh.color = color;
        }
    }
}
