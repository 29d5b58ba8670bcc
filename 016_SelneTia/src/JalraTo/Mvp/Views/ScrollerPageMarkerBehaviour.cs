/*
 * Builds one page marker per scroller item from a template and lights only the marker at the
 * scroller's current index.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class ScrollerPageMarkerBehaviour : MonoBehaviour
    {
        [SerializeField]
        private SteppingScrollerBehaviour _steppingScroller;

        [SerializeField]
        private ScrollerPageMarker _markerInstance;

        /// <summary>
        /// The template itself is entry 0, followed by clones in creation order, so a list index
        /// equals a page index.
        /// </summary>
        private readonly List<ScrollerPageMarker> _markers = new List<ScrollerPageMarker>();

        private void Awake()
        {
            // Without a scroller, nothing is built or subscribed and the template stays alone.
            if (_steppingScroller == null)
            {
                Log.Warn(this, "No SteppingScrollerBehaviour assigned");
                return;
            }
            InitMarkers();
            _steppingScroller.CurrentIndex.AddListenerAndCallIt(OnScrollIndexChanged);
        }

        private void InitMarkers()
        {
            // The template always counts as the first marker, so with ItemsCount 0 or 1 there is
            // exactly one marker; with 3 items there are the template plus 2 clones.
            _markers.Add(_markerInstance);
            if (_steppingScroller.ItemsCount > 1)
            {
                for (var i = 1; i < _steppingScroller.ItemsCount; i++) 
                {
                    // Clones go under the template's parent, which places them beside it.
                    var instantiatedObj = Instantiator.Instantiate(_markerInstance, _markerInstance.transform.parent, false);
                    _markers.Add(instantiatedObj);
                }
            }
        }

        private void OnScrollIndexChanged(int newIndex)
        {
            for (var i = 0; i < _markers.Count; i++)
            {
                // For example, newIndex 1 with three markers lights only the second; an index
                // outside the list lights none.
                _markers[i].SetEnabled(i == newIndex);
            }
        }
    }
}
