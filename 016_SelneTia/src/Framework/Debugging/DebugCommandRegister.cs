/*
 * Runs when this component wakes: it finds every type in the executing assembly that is assignable
 * to DebugCommand, creates one instance of each, gives it the scene's model locator and registers
 * it with CommandHandlers. The instances are kept in a list so that OnDestroy can unregister those
 * same objects and then empty the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Mvp;

namespace SelneTia.Framework.Debugging
{
	public class DebugCommandRegister : MonoBehaviour
	{
		private IModelLocator _modelLocator;
		/// <summary>
		/// Finds the scene's ModelLocator on first use and caches it. If the scene has none, this
		/// returns null and the search runs again on the next access.
		/// </summary>
		private IModelLocator ModelLocator
		{
			get
			{
				if (_modelLocator == null)
				{
					_modelLocator = FindObjectOfType<ModelLocator>();
				}
				return _modelLocator;
			}
		}

		List<object> _debugCommandInstances = new List<object>();

		public void Awake()
		{
			RegisterDebugCommands();
		}

		public void OnDestroy()
		{
			UnregisterDebugCommands();
		}

		private void RegisterDebugCommands()
		{
			var debugCommandTypes = Assembly.GetExecutingAssembly().GetTypes().Where(assemblyType => typeof(DebugCommand).IsAssignableFrom(assemblyType));
			if (debugCommandTypes != null && debugCommandTypes.Count() > 0)
			{
				foreach (Type objectType in debugCommandTypes)
				{
					RegisterDebugCommand(objectType);
				}
			}
		}

		private void RegisterDebugCommand(Type type)
		{
			// Activator.CreateInstance needs a public parameterless constructor on each found
			// type. Every command receives the same locator before it is registered.
			var instance = (DebugCommand)Activator.CreateInstance(type);
			instance.SetModelLocator(ModelLocator);
			CommandHandlers.RegisterCommandHandlers(instance);
			_debugCommandInstances.Add(instance);
		}

		private void UnregisterDebugCommands()
		{
			if (_debugCommandInstances != null && _debugCommandInstances.Count() > 0)
			{
				foreach (object debugCommandInstance in _debugCommandInstances)
				{
					UnregisterDebugCommand(debugCommandInstance);
				}
				// The list is cleared only after each instance has been unregistered, so a second
				// call finds it empty and does nothing.
				_debugCommandInstances.Clear();
			}
		}

		private void UnregisterDebugCommand(object instance)
		{
			CommandHandlers.UnregisterCommandHandlers(instance);
		}
	}
}
