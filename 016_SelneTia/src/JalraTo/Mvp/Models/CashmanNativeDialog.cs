/*
 * Bridges Unity to a Java dialog manager on Android. CashmanNativeDialogAndroid calls static Java
 * methods, and each show call returns an integer dialog id. CashmanNativeDialogModel stores the
 * caller's callback under that id. OnSubmit and OnCancel receive the id as a string, while
 * DissmissDialog takes it directly; each resolves the callback with true or false, then drops it.
 */
using System;
using SelneTia.Framework.Mvp;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models
{
	public class CashmanNativeDialogAndroid : INativeDialog
	{
		/// <summary>
		/// Each call opens a fresh AndroidJavaClass for this Java class and disposes it when the
		/// call returns.
		/// </summary>
		private const string _javaClassName = "com.selnetia.android.common.DialogManager";

		public CashmanNativeDialogAndroid()
		{
		}

		/// <summary>
		/// Returns the id the Java side assigns to the dialog; the model uses it as the callback
		/// key.
		/// </summary>
		public int ShowSelectDialog(string msg)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				return plugin.CallStatic<int>("ShowSelectDialog", msg);
			}
		}

		public int ShowSelectDialog(string title, string msg)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				return plugin.CallStatic<int>("ShowSelectTitleDialog", title, msg);
			}
		}

		public int ShowSubmitDialog(string msg)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				return plugin.CallStatic<int>("ShowSubmitDialog", msg);
			}
		}

		public int ShowSubmitDialog(string title, string msg)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				return plugin.CallStatic<int>("ShowSubmitTitleDialog", title, msg);
			}
		}

		public void DissmissDialog(int id)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				plugin.CallStatic("DissmissDialog", id);
			}
		}

		public void SetLabel(string decideLabel, string cancelLabel, string closeLabel)
		{
			using (var plugin = new AndroidJavaClass(_javaClassName))
			{
				plugin.CallStatic("SetLabel", decideLabel, cancelLabel, closeLabel);
			}
		}

	}

	public class CashmanNativeDialogModel : Model, ICashmanNativeDialog
	{
		private INativeDialog _nativeDialog;
		/// <summary>
		/// Pending callbacks keyed by dialog id; an entry is removed once invoked, so each callback
		/// runs at most once.
		/// </summary>
		private readonly Dictionary<int, Action<bool>> _delegates;
		public CashmanNativeDialogModel()
		{
			_delegates = new Dictionary<int, Action<bool>>();
		}

		protected INativeDialog NativeDialog
		{
			// The platform dialog is created on first use and reused afterwards.
			get { return _nativeDialog ?? (_nativeDialog = GetNativeDialog()); }
		}

		private INativeDialog GetNativeDialog()
		{
			return new CashmanNativeDialogAndroid();
		}

		public int ShowSelectDialog(string msg, Action<bool> callback)
		{
			var id = NativeDialog.ShowSelectDialog(msg);
			// Dictionary.Add throws ArgumentException if the Java side returns an id that is still
			// pending.
			_delegates.Add(id, callback);
			return id;
		}

		public int ShowSelectDialog(string title, string msg, Action<bool> callback)
		{
			var id = NativeDialog.ShowSelectDialog(title,msg);
			_delegates.Add(id, callback);
			return id;
		}

		public int ShowSubmitDialog(string msg, Action<bool> callback)
		{
			var id = NativeDialog.ShowSubmitDialog(msg);
			_delegates.Add(id, callback);
			return id;
		}

		public int ShowSubmitDialog(string title, string msg, Action<bool> callback)
		{
			var id = NativeDialog.ShowSubmitDialog(title,msg);
			_delegates.Add(id, callback);
			return id;
		}

		/// <summary>
		/// Closes the native dialog and reports false to its callback, as a cancel would; unknown
		/// ids are only logged.
		/// </summary>
		public void DissmissDialog(int id)
		{
			NativeDialog.DissmissDialog(id);
			if (_delegates.ContainsKey (id)) {
				_delegates [id].Invoke (false); 
				_delegates.Remove (id);
			} else {
				Log.Debug (this, "undefined id:" + id);
			}

		}

		public void SetLabel(string decide, string cancel, string close)
		{
			NativeDialog.SetLabel(decide, cancel, close);
		}


		/// <summary>
		/// Int32.Parse throws FormatException on a non-numeric id string; a known id gets true.
		/// </summary>
		public void OnSubmit(string idStr)
		{
			var id = Int32.Parse(idStr);
			if (_delegates.ContainsKey (id)) {
				_delegates [id].Call (true); 
				_delegates.Remove (id);
			} else {
				Log.Debug (this, "undefined id:" + idStr);
			}
				
		}

		/// <summary>
		/// Mirrors OnSubmit but reports false to the callback.
		/// </summary>
		public void OnCancel(string idStr)
		{
			var id = Int32.Parse(idStr);
			if (_delegates.ContainsKey (id)) {
				_delegates [id].Call (false); 
				_delegates.Remove (id);
			} else {
				Log.Debug (this, "undefined id:" + idStr);
			}
		}

	}
}
