/*
 * Applies a serialized sorting layer and sorting order to a Renderer, using the renderer on the
 * same object when none is assigned. Both values are stored as floats and rounded up to ints when
 * applied. They are applied in OnEnable, in Start, after animation properties are applied, and
 * whenever a setter changes them.
 */
using UnityEngine;
using UnityEngine.Video;

namespace SelneTia.JalraTo.Render
{	
	public class SortingLayerRenderer : MonoBehaviour
	{
		[SerializeField]
		private Renderer _renderer;

		[SerializeField]
		private float _sortingOrder;

		[SerializeField]
		private float _sortingLayerIndex;

        public Renderer Renderer
        {
            get
            {
                if(_renderer == null)
                    _renderer = GetComponent<Renderer>();

                return _renderer;
            }
        }

        public int SortingOrder
        {
            // Rounded up, so 2.1 gives 3 and -0.5 gives 0.
            get { return Mathf.CeilToInt(_sortingOrder); }
            set
            {
                // The check compares the raw float, so setting 3 while 2.5 is stored, which
                // already reads as 3, still applies again.
                if(_sortingOrder != value)
                {
                    _sortingOrder = value;
                    ApplyLayerOrder();
                }
            }
        }

        public float SortingLayerIndex
        {
            get { return _sortingLayerIndex; }
            set
            {
                if(_sortingLayerIndex != value)
                {
                    _sortingLayerIndex = value;
                    ApplyLayerOrder();
                }
            }
        }

        public int SortingLayerID
        {
            get
            {
                // The rounded index is clamped into the layer list, so 7.2 with four layers rounds
                // to 8 and clamps to 3.
                int index = Mathf.Clamp(Mathf.CeilToInt(_sortingLayerIndex), 0, SortingLayer.layers.Length - 1);
                return SortingLayer.layers[index].id;
            }
            set
            {
                // Invalid ids are ignored and the current layer stays unchanged.
                if(SortingLayer.IsValid(value))
                {
                    SortingLayerIndex = GetIndexById(value);
                }
            }
        }

        private int GetIndexById(int id)
        {
            var layers = SortingLayer.layers;
            for(int i = 0; i < layers.Length; i++)
            {
                if(layers[i].id == id)
                    return i;
            }
            return -1;
        }

		private void OnEnable()
		{
            ApplyLayerOrder();
        }

		private void Start()
		{
            ApplyLayerOrder();
        }

        protected virtual void OnDidApplyAnimationProperties()
        {
            ApplyLayerOrder();
        }

        private void ApplyLayerOrder()
        {
            if(Renderer != null)
            {
                Renderer.sortingLayerID = SortingLayerID;
                Renderer.sortingOrder = SortingOrder;
            }
        }
	}
}
