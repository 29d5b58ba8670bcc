/*
 * Moves itself to the first sibling after the first frame ends, and takes pointer clicks with an
 * empty handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelneTia.JalraTo.Core.Components.UI
{
    public class InputBlocker : MonoBehaviour, IPointerClickHandler
    {
        public IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            transform.SetAsFirstSibling();
        }

        public void OnPointerClick(PointerEventData eventData) { }
    }
}
