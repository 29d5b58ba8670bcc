using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{

    /// <summary>
    /// 	Move the game Info instance on th ecurrent _fromContainer. 
    /// 	=> Hide and deactivate _fromContainer
    /// </summary>
    public class TransitionGameInfoToPortraitGame : TransitionGameInfoToGame
    {
        /// <summary>
        /// Adds nothing; portrait games use the same hide-lobby-then-deactivate sequence as
        /// TransitionGameInfoToGame.
        /// </summary>
        public TransitionGameInfoToPortraitGame()
        {
                    
        }

    }
}
