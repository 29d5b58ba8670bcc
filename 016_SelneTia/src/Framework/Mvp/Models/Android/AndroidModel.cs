/*
 * Polls Unity key input on every locator update and turns Escape, Menu and Home presses into the
 * three public events. Init hooks Update into Locator.OnUpdate and Destroy unhooks it, so presses
 * are seen only between those calls. Reset and Destroy both drop every subscriber. Presses are
 * ignored while the error model holds any error, while the application model reports input
 * disabled, or while a restart is scheduled on the lobby screen.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Messages;
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.Android
{
	public class AndroidModel : Model, IAndroidModel
	{
		public event Action AndroidMenuKeyPressed;
		public event Action AndroidHomeKeyPressed;
		public event Action AndroidBackKeyPressed;    		

		private IApplicationModel ApplicationModel
		{
			get { return Locator.Get<IApplicationModel>(); }
		}

		public ApplicationFlowModel ApplicationFlowModel
		{
			get { return Locator.Get<ApplicationFlowModel>(); }
		}

		private IErrorModel ErrorModel
		{
			get { return Locator.Get<IErrorModel>(); }
		}

		public AndroidModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base (modelLocator, router, errorModel)
		{
		}

		protected override void Init ()
		{
			Locator.OnUpdate += Update;
		}

		protected override void Destroy()
		{
			Locator.OnUpdate -= Update;

			AndroidMenuKeyPressed = null;
			AndroidHomeKeyPressed = null;
			AndroidBackKeyPressed = null;
		}

		public bool IsHardwareInputEnabled
		{
			// Both models are fetched from the locator on every read, so the result follows their
			// current state instead of a cached one.
			get { return !ErrorModel.Any() && ApplicationModel.InputEnabled.Value; }
		}

        public bool IsAboutToRestartApplication
        {
            get
            {
                return (ApplicationModel.ShouldRestartApplication.Value && 
                    this.ApplicationFlowModel.IsLobbyScreen.Value);
            }
        }

		protected virtual void OnBackButtonPressed()
		{
			if (AndroidBackKeyPressed != null) 
			{
				AndroidBackKeyPressed ();
			}
		}

		protected virtual void OnMenuButtonPressed()
		{
			if (AndroidMenuKeyPressed != null) 
			{
				AndroidMenuKeyPressed ();
			}
		}

		protected virtual void OnHomeButtonPressed()
		{
			if (AndroidHomeKeyPressed != null) 
			{
				AndroidHomeKeyPressed ();
			}
		}

		public override void Reset()
		{
			Log.Debug(this, "Reset > stack:{0}", StackTraceUtility.ExtractStackTrace());

			AndroidMenuKeyPressed = null;
			AndroidHomeKeyPressed = null;
			AndroidBackKeyPressed = null;
		}

		private void Update()
		{
			// At most one event fires per update: if several keys go down in the same frame,
			// Escape wins over Menu and Menu wins over Home.
			if (IsHardwareInputEnabled && !IsAboutToRestartApplication) {
				if (Input.GetKeyDown (KeyCode.Escape))
					OnBackButtonPressed ();
				else if (Input.GetKeyDown (KeyCode.Menu))
					OnMenuButtonPressed ();
				else if (Input.GetKeyDown (KeyCode.Home))
				    OnHomeButtonPressed ();
			}
		}
	}
}
