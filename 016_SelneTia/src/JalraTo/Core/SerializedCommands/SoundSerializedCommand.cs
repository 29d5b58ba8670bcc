/*
 * Performs one audio action on a clip through the audio model, keyed by the sound path and clip
 * group id: play, stop, pause, resume, or a volume fade. Completion is reported right after the
 * call is issued, without waiting for audio. Public properties expose every setting, so code can
 * build a command without the inspector. When the owner is destroyed, OnDestroy can stop the clip
 * with its own fade duration.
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
	public class SoundSerializedCommand : ISerializedCommand, IDestroyableSerializedCommand, ISerializedCommandWithModelDependency
	{
		// Exposed fields
		[SerializeField] private SoundActionType _actionType;
		
		[SerializeField]
		[SoundPath]
		private string _soundPath;

		public string SoundPath
		{
			get { return _soundPath;  }
			set { _soundPath = value; }
		}
		
		[SerializeField] private float _fadeDuration = 1f;
		public float FadeDuration
		{
			get { return _fadeDuration;  }
			set { _fadeDuration = value; }
		}
		
		[SerializeField] private bool _loop;
		public bool Loop
		{
			get { return _loop;  }
			set { _loop = value; }
		}
		
		[SerializeField] private AudioGroups _audioGroup;
		public AudioGroups AudioGroup
		{
			get { return _audioGroup;  }
			set { _audioGroup = value; }
		}
		
		[SerializeField]
		private float _volume = 1f;
		
		public float Volume
		{
			get { return _volume;  }
			set { _volume = value; }
		}

		[SerializeField] private int _audioSourceClipGroupId = 1;
		public int AudioSourceClipGroupId
		{
			get { return _audioSourceClipGroupId;  }
			set { _audioSourceClipGroupId = value; }
		}

		/// <summary>
		/// Unlike FadeDuration, this fade is held to 0–1 by Range in the inspector; the property
		/// setter accepts any value.
		/// </summary>
		[SerializeField]
		[Range(0f, 1f)]
		private float _destroyFadeDuration;
		
		public float DestroyFadeDuration
		{
			get { return _destroyFadeDuration;  } 
			set { _destroyFadeDuration = value; }
		}

		[SerializeField] private bool _stopOnDestroy;
		
		public bool StopOnDestroy
		{ 
			get { return _stopOnDestroy;  } 
			set { _stopOnDestroy = value; }
		}

		// Dependencies
		private CashmanAudioModel _audioModel;

		// Privates
		private Action _onAnimationCommandCompleted;

		// ISerializedCommandWithModelDependency
		public void SetModelsReferences(IModelLocator modelLocator)
		{
			// Must run before Execute or OnDestroy, since both call into this model.
			_audioModel = modelLocator.Get<CashmanAudioModel>();

			if (_audioModel == null)
			{
				Log.Error(this, "ServiceLocator has no CashmanAudioModel");
			}
		}

		// ISerializedCommand
		public void Execute()
		{
			switch (_actionType)
			{
				case SoundActionType.Play:
					// Play uses every setting. Stop and ChangeVolume reuse FadeDuration, while
					// Pause and Resume use only the path and clip group id.
					_audioModel.PlayClip(SoundPath, FadeDuration, Loop, AudioGroup, Volume, AudioSourceClipGroupId);
					break;
				
				case SoundActionType.Stop:
					_audioModel.StopClip(SoundPath, FadeDuration, AudioSourceClipGroupId);
					break;
				
				case SoundActionType.Pause:
					_audioModel.PauseClip(SoundPath, AudioSourceClipGroupId);
					break;
				
				case SoundActionType.Resume:
					_audioModel.ResumeClip(SoundPath, AudioSourceClipGroupId);
					break;
				
				case SoundActionType.ChangeVolume:
					// Fades to Volume, so the same field serves as the play volume and as the fade
					// target.
					_audioModel.FadeVolumeOnClipTo(SoundPath, FadeDuration, Volume, AudioSourceClipGroupId);
					break;
				
				default:
					// An unknown action type throws before completion is reported.
					throw new Exception("Unrecognized Sound Action Type");
			}

			_onAnimationCommandCompleted.Call();
		}

		public void OnComplete(Action callback)
		{
			_onAnimationCommandCompleted = callback;
		}

		// IDestroyableSerializedCommand
		public void OnDestroy()
		{
			// A Stop command skips this, since its action already stops the clip. Any other action
			// stops the clip here only when StopOnDestroy is set, using DestroyFadeDuration.
			if (StopOnDestroy && _actionType != SoundActionType.Stop)
			{
				_audioModel.StopClip(SoundPath, DestroyFadeDuration, AudioSourceClipGroupId);
			}
		}
		
		public override string ToString()
		{
			return $"{_actionType} \"{SoundPath}\"";
		}
	}

}
