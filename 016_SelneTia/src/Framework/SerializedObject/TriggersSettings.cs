/*
 * Serialized settings holding an output folder, the any-state name and a list of trigger names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.Framework.SerializedObject
{
    public class TriggersSettings : ScriptableObject
    {
        public string OutFolder;
        public string AnyStateName = "AnyState";

        public List<string> Triggers = new List<string>();

    }
}
