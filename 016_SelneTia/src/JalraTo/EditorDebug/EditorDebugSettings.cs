/*
 * Declares an empty MonoBehaviour and an empty PropertyAttribute subclass.
 */
using UnityEngine;

namespace SelneTia.JalraTo.EditorDebug
{
	public class EditorDebugSettings : MonoBehaviour
    {
	}

	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
