/*
 * Keeps the text, canvas, mesh and cullable components found under a carousel game object and
 * shows or hides them as a group. Assigning GameObject triggers Reset, which rescans the object
 * through AddRenderersFromObject, forces the group hidden and reapplies that state. Further
 * objects can be merged in or taken out later, with RenderableReferences recording what was found
 * under each one so it can be removed again. Initialize must run before UpdateRendererVisibility
 * changes anything, because every write there checks _initialized. Visible and SetVisible apply
 * the state, raise OnVisibilityChanged and may mark the shared 3D canvas dirty.
 */
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class CorouselRenderableDelegate : ICarouselRenderableComponent
    {
        /// <summary>
        /// Hash of "Canvas3D", passed to CanvasUpdater.SetDirty as the key of the canvas to
        /// refresh.
        /// </summary>
        private readonly int _canvasReferenceNumber = Animator.StringToHash("Canvas3D");

        #region Add

        /// <summary>
        /// The four lists are the master sets of controlled components; each component is held
        /// once, since every add checks Contains first.
        /// </summary>
        private List<TMP_Text> _textMeshProElementsList = new List<TMP_Text>();

        private List<CanvasRenderer> _canvasRenderersList = new List<CanvasRenderer>();

        private List<ICullable> _cullablesList = new List<ICullable>();

        private List<Renderer> _renderersList = new List<Renderer>();

        #endregion Add

        #region Visibility

        private bool _isVisible = true;

        public event Action<bool> OnVisibilityChanged;

        /// <summary>
        /// Set to true whenever a list gains or loses an element; while it is true, each array
        /// getter below rebuilds its array from its list on every access.
        /// </summary>
        private bool _elementsAreDirty = true;

        #endregion Visibility

        #region

        /// <summary>
        /// Maps each object passed to AddRenderersFromObject to the components found under it, so
        /// RemoveRenderersFromObject can take exactly those out of the lists. Reset does not clear
        /// this map, so rescanning an object adds to its existing entry.
        /// </summary>
        private Dictionary<GameObject, RenderableReferences> _renderableRaferences =
            new Dictionary<GameObject, RenderableReferences>();

        #endregion

        /// <summary>
        /// Forces every element to the given state without the _initialized and activeSelf checks
        /// of UpdateRendererVisibility, and without raising OnVisibilityChanged; only the stored
        /// flag is updated. Canvas renderers are hidden by turning cull on, so cull is set to the
        /// inverse of value.
        /// </summary>
        public void ActivateVisibility(bool value)
        {
            for (var i = 0; i < TextMeshProElements.Length; i++)
            {
                var element = TextMeshProElements[i];
                if (element != null)
                    element.enabled = value;
            }
            
            for (var i = 0; i < CanvasRenderers.Length; i++)
            {
                var element = CanvasRenderers[i];
                if (element != null)
                    element.cull = !value;
            }

            for (var i = 0; i < Renderers.Length; i++)
            {
                var element = Renderers[i];
                if (element != null)
                    element.enabled = value;
            }

            for (var i = 0; i < CullableComponents.Length; i++)
            {
                var element = CullableComponents[i];
                if (element != null)
                    element.IsActive = value;
            }
            
            _isVisible = value;
        }

        /// <summary>
        /// Logs the cull state of each canvas renderer, the enabled state of each renderer, and
        /// then the stored visibility flag.
        /// </summary>
        public void PrintState()
        {
            for (var i = 0; i < CanvasRenderers.Length; i++)
            {
                var element = CanvasRenderers[i];
                if (element != null)
                    UnityEngine.Debug.Log($"{element.gameObject.name} cull {element.cull}");
            }

            for (var i = 0; i < Renderers.Length; i++)
            {
                var element = Renderers[i];
                if (element != null)
                    UnityEngine.Debug.Log($"{element.gameObject.name} render enabled {element.enabled}");
            }
            UnityEngine.Debug.Log($"visible {Visible}");
        }

        #region Game Object

        private GameObject _gameObject;

        /// <summary>
        /// Assigning a different object rebuilds everything through Reset; assigning the same
        /// object again does nothing.
        /// </summary>
        public GameObject GameObject
        {
            get { return _gameObject; }
            set
            {
                if (value != _gameObject)
                {
                    _gameObject = value;
                    Reset();
                }
            }
        }

        #endregion Game Object

        #region Rect Transform

        private RectTransform _rectTransform;

        public RectTransform RectTransform
        {
            // Looked up on first read and cached until Reset clears it.
            get
            {
                if (_rectTransform == null && GameObject != null)
                    _rectTransform = GameObject.GetComponent<RectTransform>();

                return _rectTransform;
            }
        }

        #endregion Rect Transform

        #region Renderable Conteiners

        private TMP_Text[] _textMeshProElements;

        /// <summary>
        /// All four getters follow the same pattern: they return the cached array unless it is null
        /// or the dirty flag is set, and in that case they copy the list into a new array.
        /// </summary>
        private TMP_Text[] TextMeshProElements
        {
            get
            {
                if (_textMeshProElements == null || _elementsAreDirty)
                    _textMeshProElements = _textMeshProElementsList.ToArray();
                return _textMeshProElements;
            }
        }

        private CanvasRenderer[] _canvasRenderers;

        private CanvasRenderer[] CanvasRenderers
        {
            get
            {
                if (_canvasRenderers == null || _elementsAreDirty)
                    _canvasRenderers = _canvasRenderersList.ToArray();
                return _canvasRenderers;
            }
        }

        private ICullable[] _cullableComponents;

        private ICullable[] CullableComponents
        {
            get
            {
                if (_cullableComponents == null || _elementsAreDirty)
                    _cullableComponents = _cullablesList.ToArray();
                return _cullableComponents;
            }
        }

        private Renderer[] _renderers;

        private Renderer[] Renderers
        {
            get
            {
                if (_renderers == null || _elementsAreDirty)
                    _renderers = _renderersList.ToArray();
                return _renderers;
            }
        }

        /// <summary>
        /// An element is written only when _initialized is set and its state differs from
        /// _isVisible, and the new state also requires GameObject.activeSelf. Example: _isVisible
        /// is true, the object is inactive and a text is disabled. The check false != true passes,
        /// but the text is set to true &amp;&amp; false = false, so it stays off until visibility
        /// is applied again while the object is active.
        /// </summary>
        private void UpdateRendererVisibility()
        {
            for (var i = 0; i < TextMeshProElements.Length; i++)
            {
                var element = TextMeshProElements[i];
                if (_initialized && element != null && element.enabled != _isVisible)
                    element.enabled = _isVisible && GameObject.activeSelf;
            }

            for (var i = 0; i < CanvasRenderers.Length; i++)
            {
                var element = CanvasRenderers[i];
                if (_initialized && element != null && element.cull != !_isVisible)
                    element.cull = !(_isVisible && GameObject.activeSelf);
            }

            for (var i = 0; i < Renderers.Length; i++)
            {
                var element = Renderers[i];
                if (_initialized && element != null && element.enabled != _isVisible)
                    element.enabled = _isVisible && GameObject.activeSelf;
            }

            for (var i = 0; i < CullableComponents.Length; i++)
            {
                var element = CullableComponents[i];
                if (_initialized && element != null && element.IsActive != _isVisible)
                    element.IsActive = _isVisible && GameObject.activeSelf;
            }
        }

        #endregion Renderable Conteiners

        #region Dirty

        /// <summary>
        /// Only read and written through IsDirty; SetDirty below does not touch it.
        /// </summary>
        protected bool _isDirty;

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        #endregion Dirty

        #region Visibility

        /// <summary>
        /// The setter ignores a value equal to the current one, while SetVisible always reapplies
        /// the state and raises the event, even when nothing changed.
        /// </summary>
        public bool Visible
        {
            get { return _isVisible; }
            set
            {
                if (value != _isVisible)
                    SetVisible(value);
            }
        }

        public void SetVisible(bool value)
        {
            _isVisible = value;
            VisibilityHasChanged();
        }

        /// <summary>
        /// Components are updated before listeners are told, so OnVisibilityChanged handlers see
        /// the new state. The canvas is marked dirty only when continuous update is on.
        /// </summary>
        private void VisibilityHasChanged()
        {
            UpdateRendererVisibility();
            InvokeOnVisibleChanged();
            if (_continuosCanvasUpdate)
                SetDirty();
        }

        private void InvokeOnVisibleChanged()
        {
            if (OnVisibilityChanged != null)
                OnVisibilityChanged(Visible);
        }

        #endregion Visibility

        /// <summary>
        /// Empties the component lists and drops the cached canvas renderer, renderer and
        /// RectTransform values, then rescans the current object if there is one.
        /// </summary>
        private void Reset()
        {
            _textMeshProElementsList.Clear();
            _canvasRenderersList.Clear();
            _canvasRenderers = null;
            _rectTransform = null;
            _renderersList.Clear();
            _cullablesList.Clear();
            _renderers = null;

            if (GameObject != null)
                AddRenderersFromObject(GameObject);

            // Visible = false does nothing when the group is already hidden, so the explicit
            // update makes sure the freshly scanned components get the hidden state in both cases.
            Visible = false;
            UpdateRendererVisibility();

            if (_continuosCanvasUpdate)
                SetDirty();
        }

        #region Dirty

        /// <summary>
        /// Does nothing when no CanvasUpdater instance exists; otherwise it flags the canvas keyed
        /// by _canvasReferenceNumber.
        /// </summary>
        public void SetDirty()
        {
            if (CanvasUpdater.Instance != null)
                CanvasUpdater.Instance.SetDirty(_canvasReferenceNumber);
        }

        #endregion

        /// <summary>
        /// Gate for UpdateRendererVisibility; Initialize sets it and Deinitialize clears it.
        /// </summary>
        private bool _initialized = false;
        
        /// <summary>
        /// When true, every visibility change and every Reset also marks the 3D canvas dirty
        /// through SetDirty.
        /// </summary>
        private bool _continuosCanvasUpdate;
        
        private SpriteBatcherHelper[] _spriteBatcherHelpers;
        /// <summary>
        /// Requires GameObject to be set. Collects the SpriteBatcherHelper components under it,
        /// including inactive children, activates each one, and then enables visibility updates.
        /// </summary>
        public void Initialize()
        {
            _spriteBatcherHelpers = _gameObject.GetComponentsInChildren<SpriteBatcherHelper>(true);
            foreach (var sBatcherHelper in _spriteBatcherHelpers)
                sBatcherHelper.Activate();
            _initialized = true;
        }

        /// <summary>
        /// Deactivates the helpers collected by the last Initialize, so it must be called after
        /// Initialize.
        /// </summary>
        public void Deinitialize()
        {
            foreach (var sBatcherHelper in _spriteBatcherHelpers)
                sBatcherHelper.Disactivate();
            _initialized = false;
        }

        /// <summary>
        /// Searches obj and all its descendants, inactive ones included, for each kind of
        /// component. New components are appended to the master lists and mark the arrays dirty,
        /// and every component found, new or already present, is recorded under obj. Canvas
        /// renderers get DisableRectClipping once, when they are first added. No visibility is
        /// applied here; the new components take the state on the next visibility update.
        /// </summary>
        public void AddRenderersFromObject(GameObject obj)
        {

            RenderableReferences renderableReferences;
            if (!_renderableRaferences.TryGetValue(obj, out renderableReferences))
            {
                renderableReferences = new RenderableReferences();
                _renderableRaferences[obj] = renderableReferences;
            }
               
            
            var textMeshs = obj.GetComponentsInChildren<TMP_Text>(true);
            foreach (var tmP in textMeshs)
            {

               
                if (!_textMeshProElementsList.Contains(tmP))
                {
                    _textMeshProElementsList.Add(tmP);
                    _elementsAreDirty = true;
                }
            }
            renderableReferences.Add(textMeshs);

            {
                var canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>(true);
                foreach (var cr in canvasRenderers)
                {
                    if (!_canvasRenderersList.Contains(cr))
                    {
                        cr.DisableRectClipping();
                        _canvasRenderersList.Add(cr);
                        _elementsAreDirty = true;
                    }
                }
                renderableReferences.Add(canvasRenderers);
            }

            {
                var renderers = obj.GetComponentsInChildren<Renderer>(true);
                foreach (var r in renderers)
                {
                    if (!_renderersList.Contains(r))
                    {
                        _renderersList.Add(r);
                        _elementsAreDirty = true;
                    }
                }
                renderableReferences.Add(renderers);
            }

            {
                var cullableComponents = obj.GetComponentsInChildren<ICullable>(true);
                foreach (var c in cullableComponents)
                {
                    if (!_cullablesList.Contains(c))
                    {
                        _cullablesList.Add(c);
                        _elementsAreDirty = true;
                    }
                }
                renderableReferences.Add(cullableComponents);
            }
        }

        /// <summary>
        /// Takes the components recorded for obj out of the master lists and forgets obj; an object
        /// that was never added is ignored. Removed components keep whatever visibility state they
        /// last had.
        /// </summary>
        public void RemoveRenderersFromObject(GameObject obj)
        {
            RenderableReferences renderableReferences;
            if (_renderableRaferences.TryGetValue(obj, out renderableReferences))
            {
                foreach (var tmP in renderableReferences.TextMeshProElements)
                {
                    if (_textMeshProElementsList.Contains(tmP))
                    {
                        _textMeshProElementsList.Remove(tmP);
                        _elementsAreDirty = true;
                    }
                }
                foreach (var cr in renderableReferences.CanvasRenderers)
                {
                    if (_canvasRenderersList.Contains(cr))
                    {
                        _canvasRenderersList.Remove(cr);
                        _elementsAreDirty = true;
                    }
                }

                foreach (var r in renderableReferences.Renderers)
                {
                    if (_renderersList.Contains(r))
                    {
                        _renderersList.Remove(r);
                        _elementsAreDirty = true;
                    }
                }

                foreach (var c in renderableReferences.CanvasRenderCullers)
                {
                    var cullable = (CanvasRendererCuller) c;
                    if (_cullablesList.Contains(cullable))
                    {
                        _cullablesList.Remove(cullable);
                        _elementsAreDirty = true;
                    }
                }
                _renderableRaferences.Remove(obj);
            }
        }

        
    }
}
