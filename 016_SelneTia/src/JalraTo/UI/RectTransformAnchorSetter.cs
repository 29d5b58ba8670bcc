/*
 * Runs in edit mode as well as play mode. On Awake it hands its RectTransform to a serialized
 * RectTransformData through SetInformation, while CacheRectTransformData hands it to
 * GetInformation.
 */
using SelneTia.JalraTo.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class RectTransformAnchorSetter : MonoBehaviour
    {

        private RectTransform _rectTransform;

        /// <summary>
        /// Hidden but serialized, so whatever it holds is saved with the object.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private RectTransformData _rectTransformData = new RectTransformData();

        private RectTransform RectTransform
        {
            get
            {
                // Looked up once and reused; a destroyed reference compares equal to null and is
                // fetched again.
                if (_rectTransform == null)
                    _rectTransform = GetComponent<RectTransform>();

                return _rectTransform;
            }
        }

        private void Awake()
        {
            Anchor();
        }

        public void Anchor()
        {
            if (RectTransform != null)
            {
                _rectTransformData.SetInformation(RectTransform);
            }
        }

        public void CacheRectTransformData()
        {
            if (RectTransform)
                _rectTransformData.GetInformation(RectTransform);
        }
    }
}
