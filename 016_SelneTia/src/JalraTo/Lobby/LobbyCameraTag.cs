/*
 * On wake, sets this object's tag to the name the tag settings give for the 3D camera tag.
 */
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.SerializedObject;

namespace SelneTia.JalraTo.Lobby
{
    public class LobbyCameraTag : MonoBehaviour
    {
		#region Unity Callbacks
        public void Awake()
        {
            gameObject.tag = AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Camera3D);
        }
		#endregion
	}
}
