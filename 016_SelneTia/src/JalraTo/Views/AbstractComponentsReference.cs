/*
 * Looks up components or game objects by integer tag in a serialized list of links.
 */
namespace SelneTia.JalraTo.Views
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public abstract class AbstractComponentsReference<T> : MonoBehaviour where T : ComponentLink
    {
        public List<T> Links = new List<T>();

        public TComponent Get<TComponent>(int tagId) where TComponent : Component
        {
            // With duplicate tag IDs the first link in the list wins; a missing link or an empty
            // reference yields null.
            T foundLink = Links.FirstOrDefault(x => x.TagID == tagId);

            if (foundLink == null || foundLink.Reference == null)
            {
                return null;
            }

            // The cast to object allows the as-cast for any TComponent; if the reference is not
            // itself a TComponent, its object is searched with GetComponent.
            TComponent foundComponent = (object)foundLink.Reference as TComponent;

            if (foundComponent == null)
            {
                foundComponent = foundLink.Reference.GetComponent<TComponent>();
            }
            
            return foundComponent;
        }

        public GameObject GetGameObject(int tagId)
        {
            T foundLink = Links.FirstOrDefault(x => x.TagID == tagId);

            if (foundLink == null || foundLink.Reference == null)
            {
                return null;
            }

            return foundLink.Reference.gameObject;
        }
    }
}
