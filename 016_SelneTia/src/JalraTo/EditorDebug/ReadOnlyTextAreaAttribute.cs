/*
 * Empty PropertyAttribute that carries no data and acts only as a marker.
 */
using UnityEngine;
namespace SelneTia.JalraTo.EditorDebug
{
	public class ReadOnlyTextAreaAttribute : PropertyAttribute
	{
	}
}
