/*
 * A settings asset listing trigger names and an output folder, plus the any-state name, which
 * defaults to AnyState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.SerializedObject
{
    public class TriggersSettings : ScriptableObject
    {
        public string OutFolder;

        public string AnyStateName = "AnyState";

        public List<string> Triggers = new List<string>();
    }
}
