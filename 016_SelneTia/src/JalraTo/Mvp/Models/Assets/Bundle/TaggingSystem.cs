/*
 * Keeps lists of items under string tags; one item may sit under many tags but appears at most
 * once per tag. Tags are created on first Add, and once emptied by removal they stay as keys until
 * Clear.
 */
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class TaggingSystem<T>
    {
        private Dictionary<string, List<T>> _resourcesByTag = new Dictionary<string, List<T>>();


        public TaggingSystem()
        {
        }

        /// <summary>
        /// An unknown tag gives a new empty list, but a known one returns the stored list itself,
        /// so changing it changes the tag's contents.
        /// </summary>
        public List<T> GetByTag(string tag)
        {
            List<T> resources;
            _resourcesByTag.TryGetValue(tag, out resources);
            return resources ?? new List<T>();
        }

        public void Add(string tag, T resource)
        {
            List<T> resourcesWithTag;
            if (!_resourcesByTag.TryGetValue(tag, out resourcesWithTag))
            {
                resourcesWithTag = new List<T>();
                _resourcesByTag[tag] = resourcesWithTag;
            }

            // Items are compared with the list's default equality, which rules out duplicates.
            if (!resourcesWithTag.Contains(resource))
            {
                resourcesWithTag.Add(resource);
            }
        }

        void RemoveFromTag(T resource, string tag)
        {
            List<T> resourcesWithTag;
            if (_resourcesByTag.TryGetValue(tag, out resourcesWithTag))
            {
                // One Remove is enough, since Add never stores an item twice under a tag.
                if (resourcesWithTag.Contains(resource))
                {
                    resourcesWithTag.Remove(resource);
                }
            }
        }

        public void RemoveFromTag(IEnumerable<T> resourcesToRemove, string tag)
        {
            List<T> resourcesWithTag;
            if (_resourcesByTag.TryGetValue(tag, out resourcesWithTag))
            {
                foreach (T resource in resourcesToRemove)
                {
                    if (resourcesWithTag.Contains(resource))
                    {
                        resourcesWithTag.Remove(resource);
                    }
                }
            }

        }

        public void Clear()
        {
            _resourcesByTag.Clear();
        }

        /// <summary>
        /// Walks every tag; only the lists change and the dictionary's keys do not, so iterating
        /// Keys here is allowed.
        /// </summary>
        public void Remove(T resources)
        {
            var keys = _resourcesByTag.Keys;
            foreach (var tag in keys)
            {
                RemoveFromTag(resources, tag);
            }
        }

        public void Remove(IEnumerable<T> resources)
        {
            var keys = _resourcesByTag.Keys;
            foreach (var tag in keys)
            {
                RemoveFromTag(resources, tag);
            }
        }
    }
}
