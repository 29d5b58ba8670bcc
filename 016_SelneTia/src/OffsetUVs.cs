/*
 * Every frame, in edit mode too, copies the offset and tiling to the main texture of each listed
 * material.
 */
using UnityEngine;
using SelneTia.CyleBex.Core.Promises;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OffsetUVs : MonoBehaviour
{
	public List<Material> targetMaterials;
	public Vector2 uvOffset;
	public Vector2 uvTiling;

	void Update()
	{
		for (int i = 0; i < targetMaterials.Count; ++i)
		{
			targetMaterials[i].mainTextureOffset = uvOffset;
			targetMaterials[i].mainTextureScale = uvTiling;
		}
	}
}
