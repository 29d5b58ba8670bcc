using UnityEngine;

namespace SelneTia.JalraTo.Render
{
	/// <summary>
	/// Registers one canvas with CanvasUpdater under the hash of CanvasID. Two setters with the
	/// same CanvasID share one entry, so the first one destroyed unregisters both.
	/// </summary>
	public class CanvasUpdaterSetter : MonoBehaviour
	{
		public Canvas CanvasElement;
		public string CanvasID = "Id";
		public bool ForceUpdateOnFocus;

		void Awake()
		{
			// If CanvasUpdater has not run Awake yet, this canvas is never registered.
			if (CanvasUpdater.Instance != null)
			{
				CanvasUpdater.Instance.AddCanvas(Animator.StringToHash(CanvasID), CanvasElement);
			}
		}

		void OnDestroy()
		{
			if (CanvasUpdater.Instance != null)
			{
				CanvasUpdater.Instance.RemoveCanvas(Animator.StringToHash(CanvasID));
			}
		}

		void OnApplicationFocus(bool focus)
		{
			if (ForceUpdateOnFocus && focus && CanvasUpdater.Instance != null)
			{
				CanvasUpdater.Instance.SetDirty(Animator.StringToHash(CanvasID));
			}
		}
	}
}
