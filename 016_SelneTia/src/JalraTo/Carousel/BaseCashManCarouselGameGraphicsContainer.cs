/*
 * MonoBehaviour base that gives subclasses a lazily cached RectTransform. It also offers a helper
 * that fills a missing GameObject reference by child path, and one that creates a stored
 * RectTransformData record and initializes it the first time.
 */
using SelneTia.JalraTo.Data;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class BaseCashManCarouselGameGraphicsContainer : MonoBehaviour
    {
        private RectTransform _rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null && gameObject != null)
                {
                    _rectTransform = gameObject.GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }

        protected void CheckReference(string path, ref GameObject obj)
        {
            if (obj == null)
            {
                var tr = RectTransform.Find(path);
                // A path that isn't found leaves obj null rather than throwing.
                if (tr != null)
                {
                    obj = tr.gameObject;
                }
            }
        }

        protected RectTransformData GetRectTransformData(ref RectTransformData transformData, RectTransform fromOriginalTransform)
        {
            if (transformData == null)
            {
                transformData = new RectTransformData();
            }

            // Initialization happens only once. Later calls return the stored record unchanged,
            // even if fromOriginalTransform has moved since.
            if (!transformData.IsInitialized)
            {
                transformData.GetInformation(fromOriginalTransform);
            }

            return transformData;
        }
    }
}
