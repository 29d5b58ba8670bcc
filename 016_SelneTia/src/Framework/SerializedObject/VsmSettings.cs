/*
 * Settings asset for state machine data: a dump switch, resource folder and file names, and search
 * folders. LoadFromResources loads the asset named VsmSettings and returns null when it is
 * missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.Framework.SerializedObject
{
    public class VsmSettings : ScriptableObject
    {
        public bool EnableVsmDump;
        public string ResourceFolder = "Vsm";
        public string StateMachineFileName = "StateMachineData";
        public string ProjectRelativeResourceFolderPath = "Assets/Resources/";

        public List<String> SearchFolders = new List<string>();

        public static VsmSettings LoadFromResources()
        {
            return Resources.Load<VsmSettings>(typeof(VsmSettings).Name);
        }
    }
}
