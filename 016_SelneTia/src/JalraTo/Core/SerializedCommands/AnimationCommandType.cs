namespace SelneTia.JalraTo.Core.SerializedCommands
{
	/// <summary>
	/// Which of its step fields a command wrapper runs.
	/// </summary>
	public enum AnimationCommandType
	{
		PlaySound,
		ParticleEffectAction,
		AnimatorAction,
		InstantiateGameObjectAction,
		ExecuteMethod,
		SoundAction
	}
}
