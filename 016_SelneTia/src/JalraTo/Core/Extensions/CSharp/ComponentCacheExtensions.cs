using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions.CSharp
{
	public static class ComponentCacheExtensions
	{
		/// <summary>
		/// The cached component, looked up on the same object and kept in the cache the first time.
		/// </summary>
		public static T GetCachedComponent<T>(this Component self, ref T cache) where T : Component
		{
			if (cache == null)
			{
				cache = self.GetComponent<T>();
			}
			return cache;
		}
	}
}
