/*
 * Stores a Transform's local position, rotation (as Euler angles) and scale in serializable form.
 * GetInformation captures these and sets IsInitialized; SetInformation applies them back to a
 * Transform.
 */
using System;
using UnityEngine;
using SelneTia.JalraTo.Data;

namespace SelneTia.JalraTo.Data
{
	[Serializable]
	public class TransformData
	{
		/// <summary>
		/// Becomes true when GetInformation captures values; the defaults describe an identity
		/// transform.
		/// </summary>
		public bool IsInitialized = false;
		public Vector3 LocalPosition = Vector3.zero;
		public Vector3 LocalRotation = Vector3.zero;
		public Vector3 LocalScale = Vector3.one;

		public void GetInformation(Transform source)
		{
            LocalRotation = source.localRotation.eulerAngles;
            LocalScale = source.localScale;
            LocalPosition = source.localPosition;
			IsInitialized = true;
		}

		public void SetInformation(Transform source)
		{
            source.localScale = LocalScale;
            source.localRotation = Quaternion.Euler(LocalRotation);
            source.localPosition = LocalPosition;
		}
	}
}
