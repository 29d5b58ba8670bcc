/*
 * Registers its GameObject with IdentifiableGameObjectManager under a serialized id on Awake and
 * unregisters it on destroy. The _registered flag prevents a second registration. Setting the id
 * through the property first unregisters the old one, and RegisterInactive covers objects that are
 * inactive in the hierarchy.
 */
using UnityEngine;
using SelneTia.CyleBex.Core.Promises;

using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Core.Extensions.CSharp;


namespace SelneTia.JalraTo.Core.Animations
{
	public class GameObjectIndentifier : MonoBehaviour 
	{
		[GameObjectIdentifier]
		[SerializeField] private string _gameObjectId;
		private bool _registered = false;

        /// <summary>
        /// An id is usable only when it is neither null, empty, nor the None sentinel.
        /// </summary>
        private bool IsGameObjectIdValid { get { return _gameObjectId != GameObjectIdentifiers.None && !_gameObjectId.IsNullOrEmpty(); } }

		public string GameObjectIdentifier
		{
			get
            {
				return _gameObjectId;
            }
			set
			{
                // The entry under the old id is removed before the id changes, so the manager is
                // not left holding that id.
                if (IsGameObjectIdValid)
				{
					Unregister();
				}
				_gameObjectId = value;
				Register();
			}
		}

        private void Register()
		{
			if (_registered) 
			{
				return;
			}

            if (IsGameObjectIdValid && !_registered)
			{
				IdentifiableGameObjectManager.RegisterGameObject(gameObject, GameObjectIdentifier);
				_registered = true;
			}
		}

        private void Unregister()
		{
			if (_registered)
            {
                IdentifiableGameObjectManager.UnregisterGameObject(gameObject, _gameObjectId);
				_registered = false;
			}
		}

		public void Awake () 
		{
			Register();
		}

		public void OnDestroy()
		{
            if (IsGameObjectIdValid)
			{
				Unregister();
			}
		}

		/// <summary>
		/// Registration happens here only while the object is inactive in the hierarchy; active
		/// objects are registered by Awake.
		/// </summary>
		public void RegisterInactive()
		{
			if (!gameObject.activeInHierarchy)
            {
				Register();
            }
		}
	}
}
