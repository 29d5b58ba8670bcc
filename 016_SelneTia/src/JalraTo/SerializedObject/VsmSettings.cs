/*
 * A settings asset for the visual state machine's data: a dump toggle, folder and file names, and
 * search folders.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace SelneTia.JalraTo.SerializedObject
{
    public class VsmSettings : ScriptableObject
    {
        public bool EnableVsmDump;
        public string ResourceFolder = "Vsm";
        public string StateMachineFileName = "StateMachineData";
        public string ProjectRelativeResourceFolderPath = "Assets/Resources/";
        public List<string> SearchFolders = new List<string>();

        public static VsmSettings LoadFromResources()
        {
            // Looks up an asset named VsmSettings in Resources, and returns null if none exists.
            return Resources.Load<VsmSettings>(typeof (VsmSettings).Name);
        }
    }
}
