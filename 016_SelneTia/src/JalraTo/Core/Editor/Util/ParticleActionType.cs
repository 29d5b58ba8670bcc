namespace SelneTia.JalraTo.Core.Editor.Util
{
	/// <summary>
	/// What a particle step does with its particle system.
	/// </summary>
	public enum ParticleActionType
	{
		Play,
		Stop,
		Replay,
		Clear,
		ApplyMaterial
	}
}
