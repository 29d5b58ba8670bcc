/*
 * Records which render-related components were found under one object, with each kind kept in its
 * own list and added at most once. The renderable delegate uses this record to take exactly those
 * components out of its own lists later.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel.Generic;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class RenderableReferences
    {
        private List<TMP_Text> _textMeshProElements = new List<TMP_Text>();
        private List<CanvasRenderer> _canvasRenderers = new List<CanvasRenderer>();
        private List<Renderer> _renderers = new List<Renderer>();
        private List<ICullable> _cullables = new List<ICullable>();

        /// <summary>
        /// Each getter returns a new array copy, so later changes to the lists don't alter an array
        /// that was already handed out.
        /// </summary>
        public TMP_Text[] TextMeshProElements
        {
            get { return _textMeshProElements.ToArray(); }
        }

        public CanvasRenderer[] CanvasRenderers
        {
            get { return _canvasRenderers.ToArray(); }
        }

        /// <summary>
        /// Returns every ICullable that was added, whatever its concrete type.
        /// </summary>
        public ICullable[] CanvasRenderCullers
        {
            get { return _cullables.ToArray(); }
        }

        public Renderer[] Renderers
        {
            get { return _renderers.ToArray(); }
        }

        /// <summary>
        /// Each Add overload skips elements that are already recorded. The Contains check scans the
        /// list, so cost grows with list size times input size. Example: adding [a, b] and then [b,
        /// c] leaves [a, b, c].
        /// </summary>
        public void Add(TMP_Text[] elements)
        {
            foreach (var e in elements)
            {
                if (!_textMeshProElements.Contains(e))
                    _textMeshProElements.Add(e);
            }
        }
        public void Add(ICullable[] elements)
        {
            foreach (var e in elements)
            {
                if (!_cullables.Contains(e))
                    _cullables.Add(e);
            }
        }
        public void Add(CanvasRenderer[] elements)
        {
            foreach (var e in elements)
            {
                if (!_canvasRenderers.Contains(e))
                    _canvasRenderers.Add(e);
            }
        }
        public void Add(Renderer[] elements)
        {
            foreach (var e in elements)
            {
                if (!_renderers.Contains(e))
                    _renderers.Add(e);
            }
        }
    }
}
