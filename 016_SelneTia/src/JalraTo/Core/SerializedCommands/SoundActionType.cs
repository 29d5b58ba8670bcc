namespace SelneTia.JalraTo.Core.SerializedCommands
{
	/// <summary>
	/// What a sound step does with its clip.
	/// </summary>
	public enum SoundActionType
	{
		Play,
		Stop,
		Pause,
		Resume,
		ChangeVolume
	}
}
