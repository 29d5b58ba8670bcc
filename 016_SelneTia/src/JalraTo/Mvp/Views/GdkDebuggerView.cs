/*
 * Shows and hides the debugger component on this GameObject, and its advanced panel, to match two
 * presenter flags. On enable, each listener is added and run once with the current value. On
 * disable, both listeners are removed, and all listeners on both flags are flushed when the object
 * is destroyed.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
	using Framework.Mvp;
	using Presenters;
	using UnityEngine;

    public class GdkDebuggerView : ViewBehaviour<GdkDebuggerPresenter>
	{
		private Elrorex.Gdk.GdkDebugger _gdkDebugger;

		/// <summary>
		/// Looked up on first use and cached. While no such component is attached, it is looked up
		/// again on every access.
		/// </summary>
		protected virtual Elrorex.Gdk.GdkDebugger GdkDebugger
		{
			get
			{
				if (null == _gdkDebugger)
				{
					_gdkDebugger = GetComponent<Elrorex.Gdk.GdkDebugger>();
				}

				return _gdkDebugger;
			}
		}
		
		public void OnEnable()
		{
			Presenter.IsDebugEnabled.AddListenerAndCallIt(OnIsDebugEnabled);
			Presenter.IsAdvancedDebugEnabled.AddListenerAndCallIt(OnIsAdvancedDebugEnabled);
		}

		public void OnDisable()
		{
			Presenter.IsDebugEnabled.OnChange -= OnIsDebugEnabled;
			Presenter.IsAdvancedDebugEnabled.OnChange -= OnIsAdvancedDebugEnabled;
		}

		private void OnDestroy()
		{
			Presenter.IsDebugEnabled.FlushListeners();
			Presenter.IsAdvancedDebugEnabled.FlushListeners();
		}

		private void OnIsDebugEnabled(bool value)
		{
			if (value)
			{
				GdkDebugger.Show();
			}
			else
			{
				GdkDebugger.Hide();
			}
		}

		private void OnIsAdvancedDebugEnabled(bool value)
		{
			if (value)
			{
				GdkDebugger.ShowAdvanced();
			}
			else
			{
				GdkDebugger.HideAdvanced();
			}
		}
	}
}
