/*
 * A settings asset holding the state-asset container resource path and the default transition type
 * name. It is loaded from Resources by the class name.
 */
#region

using SelneTia.JalraTo.VisualStateMachine.Connections;
using UnityEngine;

#endregion

namespace SelneTia.JalraTo.SerializedObject
{
    public class ApplicationSettings : ScriptableObject
    {
        public string StateAssetContainer = "Prefabs/EmptyStateAssetsContainer";
        /// <summary>
        /// Defaults to the full type name of StateConnectionBehaviour.
        /// </summary>
        public string DefaultTransition = typeof (StateConnectionBehaviour).ToString();

        public static ApplicationSettings LoadFromResources()
        {
            return Resources.Load<ApplicationSettings>(typeof (ApplicationSettings).Name);
        }
    }
}
