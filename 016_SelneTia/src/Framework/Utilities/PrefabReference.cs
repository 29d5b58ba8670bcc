/*
 * Instantiates Prefab at most once per component, under Container, or under this object's
 * transform when no Container is set. It keeps the prefab's local transform values and can
 * optionally move the instance to the first sibling slot. Awake creates the instance, and the two
 * accessors create it if they are read before Awake.
 */
using UnityEngine;

namespace SelneTia.Framework.Utilities
{
	public class PrefabReference : MonoBehaviour
	{
		#region Inspector

		public GameObject Prefab;

		public Transform Container;

		public bool InstantiateAsFirstChild;

		#endregion

		#region Unity API

		private void Awake()
		{
			CreatePrefabInstanceIfNeeded();
		}

		#endregion

		#region Public members

		public GameObject PrefabInstance
		{
			get
			{
				CreatePrefabInstanceIfNeeded();
				return _prefabInstance;
			}
		}

		public T GetPrefabComponent<T>()
		{
			CreatePrefabInstanceIfNeeded();

			return _prefabInstance.GetComponent<T>();
		}

		#endregion

		#region Private members

		private void CreatePrefabInstanceIfNeeded()
		{
			// Unity's == makes a destroyed instance count as null, so a new one would be created.
			if (_prefabInstance != null)
				return;

			if (Container == null)
				Container = GetComponent<Transform>();
			
			_prefabInstance = Instantiate(Prefab);
			var prefabInstanceTransform = _prefabInstance.GetComponent<Transform>();
			// worldPositionStays is false, so the prefab's local position, rotation and scale are
			// kept relative to Container.
			prefabInstanceTransform.SetParent(Container, false);

			if (InstantiateAsFirstChild)
				prefabInstanceTransform.SetSiblingIndex(0);
		}
		
		private GameObject _prefabInstance;

		#endregion
	}
}
