/*
 * Commands for a particle effect: play, stop, replay or clear, with fixed values.
 */
namespace SelneTia.JalraTo.Fx
{
    public enum ParticleEffectCommand
    {
        Play = 0,
        Stop = 1,
        Replay = 2,
        Clear = 3,
    }
}
