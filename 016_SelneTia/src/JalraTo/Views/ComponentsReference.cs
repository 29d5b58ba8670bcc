/*
 * Looks up serialized component links by their Tag string and returns the linked component, a
 * component of the requested type on the same game object, or the game object itself. Only the
 * first link with a matching Tag is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
	/// <summary>
	/// Tags are matched by exact, case-sensitive string comparison; newer links are found by the
	/// integer TagID instead.
	/// </summary>
	[Serializable]
	public class ComponentLink
	{
        public string Tag;
        public int TagID;
        
		public Component Reference;
	}

	public class ComponentsReference : AbstractComponentsReference<ComponentLink>
	{
		public T Get<T>(string tag) where T : Component
		{
            // With duplicate tags the earlier link wins, even when its Reference is null.
            var link = Links.Where(x => x.Tag==tag).FirstOrDefault();
            if (link == null || link.Reference == null)
                return null;

		    T component = link.Reference as T;
		    // If the stored component is not a T, GetComponent searches its game object, giving
		    // null when no T is there.
		    if (component == null)
		        component = link.Reference.GetComponent<T>();

		    return component;
        }

        public GameObject GetGameObject(string tag)
        {
            var link = Links.Where(x => x.Tag == tag).FirstOrDefault();
            if (link == null || link.Reference == null)
                return null;
            return link.Reference.gameObject;
        }

    }
}
