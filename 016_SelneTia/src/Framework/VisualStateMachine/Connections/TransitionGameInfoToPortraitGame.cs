/*
 * Reuses the game info to game transition unchanged under its own type.
 */
namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionGameInfoToPortraitGame : TransitionGameInfoToGame
    {
    }
}
