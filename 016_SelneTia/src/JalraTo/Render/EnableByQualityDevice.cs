/*
 * On each enable, turns the target objects on only when a quality level selected in QualityEnabled
 * pairs with a global shader keyword that is set: HD with HI_DETAIL_ON, MD with MEDIUM_DETAIL_ON,
 * or SD with LOW_DETAIL_ON. In every other case the targets are turned off.
 */
using SelneTia.JalraTo.Core;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    public class EnableByQualityDevice : MonoBehaviour
    {
        public QualityMask QualityEnabled;
        public GameObject[] ObjectsToActivate;

        void OnEnable()
        {
            var shouldActivate = false;

            if (QualityEnabled.IsActive(QualityTypes.HD) && Shader.IsKeywordEnabled("HI_DETAIL_ON"))
            {
                shouldActivate = true;
            }
            else if (QualityEnabled.IsActive(QualityTypes.MD) && Shader.IsKeywordEnabled("MEDIUM_DETAIL_ON"))
            {
                shouldActivate = true;
            }
            else if (QualityEnabled.IsActive(QualityTypes.SD) && Shader.IsKeywordEnabled("LOW_DETAIL_ON"))
			{
                shouldActivate = true;
            }

            // With no targets assigned, this GameObject becomes the target and the array is kept
            // for later enables; switching itself off means this runs again only when something
            // re-enables it.
            if (ObjectsToActivate == null || ObjectsToActivate.Length == 0)
            {
                ObjectsToActivate = new GameObject[] { this.gameObject };
            }

            foreach (var item in ObjectsToActivate)
            {
                item.SetActive(shouldActivate);
            }
        }
    }
}
