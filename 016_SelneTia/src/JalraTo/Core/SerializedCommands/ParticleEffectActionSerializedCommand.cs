/*
 * Plays, stops, replays or clears particle systems, or applies a material to them, on one system
 * or a list of them. Execute switches on the action type, applies it to every target through
 * ActOnParticleSystems, and then fires the completion callback. For ApplyMaterial the callback
 * fires once the load has only been started; the material is set later, when the asset model
 * resolves it. Targets come from direct references or from identifier lookups.
 */
using System;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Editor.Util;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class ParticleEffectActionSerializedCommand : SerializedCommandWithGameObjectReference,
		ISerializedCommand, ISerializedCommandWithModelDependency
	{
		// Exposed fields
		[SerializeField] private ParticleActionType _particleActionType;
		[SerializeField] private ParticleSystem     _particleSystem;
		[SerializeField] private ParticleSystem[]   _particleSystems;

		[MaterialPath("Material Path")]
		[SerializeField]
		private string _materialPath;

		// Private fields
		private Action _onAnimationCommandCompleted;
		private IAssetModel _assetModel;

		// Configurable game object references
		private ParticleSystem ParticleSystem
		{
			get {
				return LinkType == GameObjectLinkType.ByIdentifier
					? GetObjectByIdentifier<ParticleSystem>()
					: _particleSystem; }
			
		}

		private ParticleSystem[] GetParticleSystems()
		{
			return LinkType == GameObjectLinkType.ByIdentifier
				? GetObjectsByIdentifiers<ParticleSystem>()
				: _particleSystems;
		}

		public void Execute()
		{
			switch (_particleActionType)
			{
				case ParticleActionType.Play:
					DoPlay();
					break;

				case ParticleActionType.Stop:
					DoStop();
					break;

				case ParticleActionType.Replay:
					// Replay walks the targets twice, stopping all of them before playing any.
					DoStop();
					DoPlay();
					break;

				case ParticleActionType.Clear:
					DoClear();
					break;

				case ParticleActionType.ApplyMaterial:
					DoApplyMaterial();
					break;

				// An unknown action type throws before completion is reported.
				default:
					throw new Exception("Unrecognized Particle Action Type");
			}

			_onAnimationCommandCompleted.Call();
		}

		private void DoPlay()
		{
			ActOnParticleSystems(ps => ps.Play());
		}

		private void DoStop()
		{
			ActOnParticleSystems(ps => ps.Stop());
		}

		private void DoClear()
		{
			ActOnParticleSystems(ps => ps.Clear());
		}

		private void DoApplyMaterial()
		{
			_assetModel.LoadAsset<Material>(_materialPath)
				.Then(OnAssetLoaded)
				.Fail(OnAssetLoadFailed);
		}

		private void OnAssetLoaded(Material material)
		{
			ActOnParticleSystems(ps => SetMaterialOnParticleSystem(ps, material));
		}

		private void OnAssetLoadFailed(Exception exception)
		{
			// A failed material load only logs; completion has already been reported by Execute.
			UnityEngine.Debug.LogException(exception);
		}

		private static void SetMaterialOnParticleSystem(ParticleSystem particleSystem, Material material)
		{
			// The renderer is looked up on the particle system's own game object.
			var particleSystemRenderer = particleSystem.GetComponent<ParticleSystemRenderer>();
			particleSystemRenderer.material = material;
		}

		private void ActOnParticleSystems(Action<ParticleSystem> action)
		{
			// Single mode wraps the one system in an array so both modes share ActOnTargets.
			var particleSystems = TargetMany ? GetParticleSystems() : new[] {ParticleSystem};

			ActOnTargets(action, particleSystems);
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}
		
		public override string ToString()
		{
			// Names the identifier in ByIdentifier mode, else the referenced system's name, e.g.
			// "Play Sparks "; it reads only the single-target fields, even in many-target mode.
			var target = LinkType == GameObjectLinkType.ByIdentifier
				? GameObjectIdentifier
				: _particleSystem ? _particleSystem.name : "[Missing ParticleSystem Reference]";
			
			return $"{_particleActionType} {target} ";
		}

		public void SetModelsReferences(Framework.Mvp.IModelLocator modelLocator)
		{
			_assetModel = modelLocator.Get<IAssetModel>();

			if (_assetModel == null)
			{
				Log.Error(this, "ServiceLocator has no AssetModel");
			}
		}
	}

}
