/*
 * Plays one clip through the audio model using the serialized sound id, fade, loop, group, volume
 * and clip group settings, then reports completion at once without waiting for playback. ToString
 * labels it deprecated; SoundSerializedCommand covers the same play call among other actions.
 */
using System;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using AudioGroups = SelneTia.Framework.Audio.AudioGroups;
using UnityEngine;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	
	[Serializable]
	public class PlaySoundSerializedCommand : ISerializedCommand, ISerializedCommandWithModelDependency
	{
		// ISerializedCommandWithModelDependency
		public void SetModelsReferences(IModelLocator modelLocator)
		{
			_cashmanAudioModel = modelLocator.Get<CashmanAudioModel>();

			if (_cashmanAudioModel == null)
			{
				Log.Error(this, "ServiceLocator has no CashmanAudioModel");
			}
		}

		public void Execute()
		{
			// Arguments go in the order id, fade, loop, group, volume, clip group id;
			// SetModelsReferences must have run first.
			_cashmanAudioModel.PlayClip(_soundId, _fadeDuration, _loop, _audioGroup, _volume, _audioSourceClipGroupId);
			_onAnimationCommandCompleted.Call();
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		public override string ToString()
		{
			return $"Play Sound \"{_soundId}\" (deprecated)";
		}

		[SerializeField] [SoundPath] private string _soundId;
		[SerializeField] private bool _loop;
		[SerializeField] private AudioGroups _audioGroup;
		[SerializeField] private float _fadeDuration = 1f;
		/// <summary>
		/// Range limits volume to 0–1 only in the inspector.
		/// </summary>
		[Range(0f, 1f)]
		[SerializeField] private float _volume = 1f;
		[SerializeField] private int _audioSourceClipGroupId = 1;

		// Privates
		private CashmanAudioModel _cashmanAudioModel;
		private Action _onAnimationCommandCompleted;
	}

}
