/*
 * Tracks the canvas renderers and ordinary renderers under one carousel GameObject and shows or
 * hides them together. Assigning GameObject runs Reset, which gathers every renderer under the
 * object, including inactive children, and starts it hidden. AddRenderersFromObject and
 * RemoveRenderersFromObject change that set later, and the lists are copied into cached arrays
 * only when they are first read after a change. Visible hides renderers by culling canvas
 * renderers and disabling ordinary ones, then raises OnVisibilityChanged. Initialize must run
 * before Deinitialize, and before Visible has any effect on renderers, because
 * UpdateRendererVisibility skips every renderer until the delegate is initialized.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Render;
using UnityEngine;

public class CorouselRenderableDelegate: ICarouselRenderableComponent
{
    /// <summary>
    /// Set by Initialize and walked by Deinitialize, which therefore expects Initialize to have run
    /// first.
    /// </summary>
    private SpriteBatcherHelper[] _spriteBatcherHelpers;

    private bool _initialized;
    private bool _continuosCanvasUpdate;

    private GameObject _gameObject;
    private RectTransform _transform;
    /// <summary>
    /// Hash of the name "Canvas3D", which SetDirty passes to CanvasUpdater to pick the canvas to
    /// redraw.
    /// </summary>
    private int _canvasReferenceNumber = Animator.StringToHash("Canvas3D");

    private CanvasRenderer[] _canvasRenderers;
    private Renderer[] _renderers;

    /// <summary>
    /// Source lists; the arrays above are snapshot copies rebuilt from these on demand.
    /// </summary>
    private List<CanvasRenderer> _canvasRenderersList = new List<CanvasRenderer>();
    private List<Renderer> _renderersList = new List<Renderer>();

    public event Action OnVisibilityChanged;

    protected bool _isDirty;
    
    /// <summary>
    /// Applies the state straight to every tracked renderer, ignoring Initialize and the
    /// GameObject's active flag. Unlike the Visible setter, it raises no event and marks nothing
    /// dirty.
    /// </summary>
    public void ActivateVisibility(bool value)
    {
        for (int i = 0; i < CanvasRenderers.Length; i++)
        {
            var renderer = CanvasRenderers[i];
            if (renderer != null)
            {
                renderer.cull = !value;
            }
        }

        for (int i = 0; i < Renderers.Length; i++)
        {
            var renderer = Renderers[i];
            if (renderer != null)
            {
                renderer.enabled = value;
            }
        }

        _isVisible = value;
    }

    public GameObject GameObject
    {
        get { return _gameObject; }

        set
        {
            // Reassigning the same object does nothing, so renderers are regathered only when the
            // object actually changes.
            if (value != _gameObject)
            {
                _gameObject = value;
                Reset();
            }
        }
    }

    public RectTransform Transform
    {
        get
        {
            // Cached until Reset clears it; stays null while no GameObject is set.
            if (_transform == null && GameObject != null)
            {
                _transform = GameObject.GetComponent<RectTransform>();
            }
            return _transform;
        }
    }

    private CanvasRenderer[] CanvasRenderers
    {
        get
        {
            // The array is rebuilt when it was cleared by a change to the list or the counts differ.
            if (_canvasRenderers == null || _canvasRenderers.Length != _canvasRenderersList.Count)
            {
                _canvasRenderers = _canvasRenderersList.ToArray();
            }
            return _canvasRenderers;
        }
    }

    private Renderer[] Renderers
    {
        get
        {
            if (_renderers == null || _renderers.Length != _renderersList.Count)
            {
                _renderers = _renderersList.ToArray();
            }
            return _renderers;
        }
    }

    /// <summary>
    /// Only renderers whose state disagrees with _isVisible are touched. Each of these is then
    /// shown only if the delegate is visible and the GameObject is active itself, so with an
    /// inactive object a visible delegate still leaves them culled and disabled.
    /// </summary>
    private void UpdateRendererVisibility()
    {
        for (int i = 0; i < CanvasRenderers.Length; i++)
        {
            var renderer = CanvasRenderers[i];

            if (_initialized && renderer != null && renderer.cull != !_isVisible)
            {
                // A renderer is shown only while the delegate is visible and its GameObject active.
                renderer.cull = !(_isVisible && GameObject.activeSelf);
            }
        }
            
        for (int i = 0; i < Renderers.Length; i++)
        {
            var renderer = Renderers[i];
            
            if (_initialized && renderer != null && renderer.enabled != _isVisible)
            {
                renderer.enabled = _isVisible && GameObject.activeSelf;
            }
        }
    }

    /// <summary>
    /// Plain flag for callers. It is separate from SetDirty, which asks the canvas updater to
    /// redraw.
    /// </summary>
    public bool IsDirty
    {
        get { return _isDirty; }
        set { _isDirty = value; }
    }

    private bool _isVisible = true;

    public bool Visible
    {
        get { return _isVisible; }
        set
        {
            // Setting the same value is ignored. Otherwise renderers are updated before listeners
            // hear of the change, so handlers see the new renderer state.
            if (value != _isVisible)
            {
                _isVisible = value;
                UpdateRendererVisibility();
                InvokeOnVisibleChanged();
                if (_continuosCanvasUpdate)
                {
                    SetDirty();
                }
            }
        }
    }
    
    private void InvokeOnVisibleChanged()
    {
        if (OnVisibilityChanged != null)
        {
            OnVisibilityChanged();
        }
    }

    private void Reset()
    {
        // Caches are nulled along with the lists so no stale array survives from the previous
        // object.
        _canvasRenderersList.Clear();
        _canvasRenderers = null;
        _renderersList.Clear();
        _renderers = null;
        _transform = null;
        if (GameObject != null)
        {
            AddRenderersFromObject(GameObject);
        }
        // A fresh object starts hidden, whether or not the delegate was visible before.
        Visible = false;
        UpdateRendererVisibility();

        if (_continuosCanvasUpdate)
        {
            SetDirty();
        }
    }

    public void SetDirty()
    {
        // Without a CanvasUpdater instance the request is dropped.
        if (CanvasUpdater.Instance != null)
        {
            CanvasUpdater.Instance.SetDirty(_canvasReferenceNumber);
        }
    }

    public void Initialize()
    {
        // Passing true includes helpers on inactive children. Reading _gameObject needs GameObject
        // to be assigned first.
        _spriteBatcherHelpers = _gameObject.GetComponentsInChildren<SpriteBatcherHelper>(true);

        foreach (var spriteBacherHelper in _spriteBatcherHelpers)
        {
            spriteBacherHelper.Activate();
        }

        _initialized = true;
    }

    public void Deinitialize()
    {
        foreach (var spriteBacherHelper in _spriteBatcherHelpers)
        {
            spriteBacherHelper.Disactivate();
        }
        
        _initialized = false;
    }

    public void AddRenderersFromObject(GameObject obj)
    {
        // Nulling the arrays forces the next read of CanvasRenderers or Renderers to copy the
        // updated lists.
        _canvasRenderers = null;
        _renderers = null;
        var canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>(true);
        foreach (var canvasRenderer in canvasRenderers)
        {
            // Contains keeps the list free of duplicates, so overlapping objects can be added
            // safely twice. Rect clipping is disabled only the first time a canvas renderer joins.
            if (!_canvasRenderersList.Contains(canvasRenderer))
            {
                canvasRenderer.DisableRectClipping();
                _canvasRenderersList.Add(canvasRenderer);
            }
        }

        var renderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            if (!_renderersList.Contains(renderer))
            {
                _renderersList.Add(renderer);
            }
        }
    }

    /// <summary>
    /// Mirror of AddRenderersFromObject: every renderer under obj, active or not, leaves the
    /// tracked sets. Renderers that were never added are ignored, and the cull and enabled state of
    /// removed ones is left as it is.
    /// </summary>
    public void RemoveRenderersFromObject(GameObject obj)
    {
        _canvasRenderers = null;
        _renderers = null;
        var canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>(true);
        foreach (var canvasRenderer in canvasRenderers)
        {
            if (_canvasRenderersList.Contains(canvasRenderer))
            {
                _canvasRenderersList.Remove(canvasRenderer);
            }
        }

        var renderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            if (_renderersList.Contains(renderer))
            {
                _renderersList.Remove(renderer);
            }
        }
    }
}
