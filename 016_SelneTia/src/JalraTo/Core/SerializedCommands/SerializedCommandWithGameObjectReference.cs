/*
 * Base for commands that target scene components, either through serialized direct references or,
 * with LinkType ByIdentifier, through IdentifiableGameObjectManager lookups by one identifier or
 * an array of them. Subclasses choose single or many targets through TargetMany and pass the
 * resolved components to ActOnTargets.
 */
using System;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Editor.Util;
using SelneTia.JalraTo.Core.Util;
using UnityEngine;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class SerializedCommandWithGameObjectReference
	{
		[GameObjectIdentifier]
		[SerializeField] private string _gameObjectIdentifier;

		[GameObjectIdentifier]
		[SerializeField] private string[] _gameObjectIdentifiers;

		[SerializeField] private bool _targetMany;
		
		[SerializeField] protected GameObjectLinkType LinkType;
		
		protected string GameObjectIdentifier => _gameObjectIdentifier;
		protected bool TargetMany => _targetMany;
		
		protected string[] GameObjectIdentifiers => _gameObjectIdentifiers;

		protected T GetObjectByIdentifier<T>()
			where T : Component
		{
			// Both lookup helpers throw when the link type is a direct reference, so callers check
			// LinkType first.
			if (LinkType != GameObjectLinkType.ByIdentifier) { throw new Exception("This command is configured to access game object by direct reference."); }
			
			return IdentifiableGameObjectManager.GetComponent<T>(GameObjectIdentifier);
		}

		protected T[] GetObjectsByIdentifiers<T>()
			where T : Component
		{
			if (LinkType != GameObjectLinkType.ByIdentifier) { throw new Exception("This command is configured to access game object by direct reference."); }

			return IdentifiableGameObjectManager.GetComponents<T>(GameObjectIdentifiers);
		}
		
		protected static void ActOnTargets<T>(Action<T> action, params T[] targets)
		{
			// Targets are visited in array order; an empty array runs nothing.
			foreach (var target in targets)
			{
				action.Invoke(target);
			}
		}
	}

}
