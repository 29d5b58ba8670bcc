/*
 * Pairs a particle system index with the command to apply to that system.
 */
namespace SelneTia.JalraTo.Fx
{
	public class ParticleEffectAction
	{
		public int particleSystemIndex;
		public ParticleEffectCommand particleSystemCommand;

		public ParticleEffectAction(int particleSystemIndex, ParticleEffectCommand particleSystemCommand)
		{
			this.particleSystemIndex = particleSystemIndex;
			this.particleSystemCommand = particleSystemCommand;
		}
	}
}
