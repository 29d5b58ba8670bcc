/*
 * Sets a RectTransform's width from how many direct children are active, in edit mode too. Refresh
 * recounts active children and, only when the count changed since the last resize, maps it
 * linearly onto the width range, keeps the height and forces an immediate layout rebuild. Start
 * calls Refresh once, so later child changes need an explicit Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ResizeRectBasedOnChildren : MonoBehaviour
{
    private RectTransform _resizeRoot;
    private RectTransform ResizeRoot
    {
        get { return (_resizeRoot != null) ? _resizeRoot : _resizeRoot = transform as RectTransform; }
    }
    [SerializeField]
    [SelneTia.JalraTo.EditorDebug.ReadOnly]
    private int _childCount;
    private int _lastChildCount;
    [SerializeField]
    private Vector2 _maxMinWidth = new Vector2(0, 300);
    [SerializeField]
    public Vector2 _maxMinChildren = new Vector2(3, 10);
    [SerializeField]
    private bool _fixedMinWidth = true;

    void Start()
    {
        Refresh();
    }

    private void RecountActiveChildren()
    {
        _childCount = 0;
        foreach (RectTransform activeChild in ResizeRoot)
        {
            if (activeChild.gameObject.activeSelf)
                _childCount++;
        }
    }

    public void Refresh()
    {
        if (ResizeRoot != null)
        {
            RecountActiveChildren();
            TryAndResize();
        }
    }

    private void TryAndResize()
    {
        if (_childCount != _lastChildCount)
        {
            Debug.Log(_childCount);
            RescaleRectToResize();
            _lastChildCount = _childCount;
            LayoutRebuilder.ForceRebuildLayoutImmediate(ResizeRoot);
        }
    }

    private void RescaleRectToResize()
    {
        if (ResizeRoot != null)
            ResizeRoot.sizeDelta = new Vector2(
                                Map(_maxMinWidth.x, _maxMinWidth.y, _maxMinChildren.x, _maxMinChildren.y, _childCount), ResizeRoot.sizeDelta.y);
    }

    /// <summary>
    /// Clamped linear map: with width 0 to 300 over 3 to 10 children, 3 or fewer gives 0, 10 or
    /// more gives 300, and 5 gives 300 × 2/7 ≈ 85.7.
    /// </summary>
    private float Map(float from, float to, float from2, float to2, float value)
    {
        if (value <= from2)
            return from;
        else if (value >= to2)
            return to;
        else
            return (to - from) * ((value - from2) / (to2 - from2)) + from;
    }
}
