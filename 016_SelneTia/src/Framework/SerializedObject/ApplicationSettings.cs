/*
 * Holds default paths for the state asset container and the transition type; LoadFromResources
 * loads the asset named ApplicationSettings from a Resources folder.
 */
using UnityEngine;

namespace SelneTia.Framework.SerializedObject
{
    public class ApplicationSettings : ScriptableObject
    {
        public string StateAssetContainer = "Prefabs/EmptyStateAssetsContainer";
        public string DefaultTransition = "SelneTia.Framework.VisualStateMachine.Connections.StateConnectionBehaviour";

        public static ApplicationSettings LoadFromResources()
        {
            return Resources.Load<ApplicationSettings>(typeof(ApplicationSettings).Name);
        }
    }
}
