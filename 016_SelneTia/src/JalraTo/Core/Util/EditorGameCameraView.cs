/*
 * Empty component. RequireComponent makes Unity add a Camera alongside it when it is attached.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util
{
    [RequireComponent(typeof(Camera))]
    public class EditorGameCameraView : MonoBehaviour
    {
	
    }
}
