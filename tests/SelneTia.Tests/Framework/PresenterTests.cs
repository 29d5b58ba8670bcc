using System;
using System.Collections.Generic;
using System.Reflection;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Debug;
using SelneTia.Framework.Debug.Commands;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Presenters;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.VisualStateMachine;
using StateMachineEvents;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Framework
{
	/// <summary>
	/// A Framework presenter in the main scene as the Player builds it: the JalraTo state machine and
	/// its Dispatcher on the root, the model locator under it.
	/// </summary>
	[Collection("Engine")]
	public class PresenterTests : IDisposable
	{
		/// <summary>
		/// The program's locator with one model in place of its whole list.
		/// </summary>
		private class Locator : ApplicationModelLocator
		{
			public ErrorModel Errors;

			protected override void CreateModels()
			{
				Errors = new ErrorModel(this, new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>()));
				AddModel(Errors);
			}
		}

		/// <summary>
		/// The restart presenter with its base's error call opened to the test.
		/// </summary>
		private class Presenter : ApplicationRestartDispatchPresenter
		{
			public void Throw(Error error, Action callback)
			{
				ThrowError(error, callback);
			}
		}

		private readonly GameObject _main;
		private readonly VisualStateMachineBehaviour _stateMachine;
		private readonly Locator _locator;
		private readonly Presenter _presenter;

		public PresenterTests()
		{
			Engine.Reset();
			ProcessStatics.Forget();
			// The debug commands keep the dispatcher they find in a static too: start from none.
			typeof(DebugBehaviour).GetField("_dispatcher", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			_main = new GameObject("Main");
			_stateMachine = _main.AddComponent<VisualStateMachineBehaviour>();
			_main.AddComponent<Dispatcher>();
			_locator = new GameObject("Models").AddComponent<Locator>();
			_locator.transform.SetParent(_main.transform);
			_locator.SetCoreTechContext(Statics.NoContext);
			var coreTech = new GameObject("CoreTech");
			coreTech.transform.SetParent(_locator.transform);
			coreTech.AddComponent<DataRouterComponent>();
			_presenter = new GameObject("Restart").AddComponent<Presenter>();
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_main);
			Engine.Reset();
			ProcessStatics.Forget();
		}

		[Fact]
		public void PresenterAndDebugCommandMoveTheScenesStateMachine()
		{
			_stateMachine.Trigger(Triggers.ToInitialLoader, null);
			// Destroyed with the scene, which unregisters it.
			new GameObject("GoBack", typeof(GoBackDebugCommand)).transform.SetParent(_main.transform);

			_presenter.OnEnterState();
			Assert.Equal("RestartToPreloader", _stateMachine.CurrentState.Name);

			// The Dispatcher kept the way back that the presenter's trigger gave.
			CommandHandlers.Execute("GoBack");
			Assert.Equal("InitialLoader", _stateMachine.CurrentState.Name);
		}

		[Fact]
		public void PresenterPostsErrorsToTheModelItFindsThroughTheLocator()
		{
			var calls = new List<string>();

			_presenter.Throw(Error.InvalidBonus.WithCallBack(() => calls.Add("own")), () => calls.Add("extra"));

			var posted = _locator.Errors.Pop();
			Assert.Equal("ERROR_BONUS_INVALID", posted.Description);
			// The error's own callback runs first, then the presenter's.
			posted.CallBack();
			Assert.Equal(new[] { "own", "extra" }, calls);
		}
	}
}
