/*
 * Registers CanvasElement with CanvasUpdater while this object lives, keyed by
 * Animator.StringToHash of CanvasID; setters sharing a CanvasID share one entry, and only the
 * first canvas registered under it is kept. Every call is skipped when no CanvasUpdater instance
 * exists, so a setter that wakes before the updater registers nothing. With ForceUpdateOnFocus
 * set, regaining application focus marks its canvas dirty for the next LateUpdate.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
	public class CanvasUpdaterSetter : MonoBehaviour
	{
		public Canvas CanvasElement;
		public string CanvasID = "Id";
		public bool ForceUpdateOnFocus;

		void Awake()
		{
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

		/// <summary>
		/// Registers a canvas made under this one (a sprite batch group's) with CanvasUpdater, under its own id.
		/// </summary>
		public void AddCanvasToUpdates(Canvas canvas)
		{
			if (CanvasUpdater.Instance != null)
			{
				CanvasUpdater.Instance.AddCanvas(canvas.GetInstanceID(), canvas);
			}
		}

		public void RemoveCanvasFromUpdates(Canvas canvas)
		{
			if (CanvasUpdater.Instance != null)
			{
				CanvasUpdater.Instance.RemoveCanvas(canvas.GetInstanceID());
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
