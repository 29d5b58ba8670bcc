using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SelneTia.JalraTo.VisualStateMachine;
using StateMachineEvents;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.StateMachine
{
	/// <summary>
	/// The visual state machine as the main scene wakes it: the shipped Resources/Vsm/StateMachineData
	/// loaded in Awake, then moved by the triggers the presenters dispatch.
	/// </summary>
	[Collection("Engine")]
	public class VisualStateMachineTests : IDisposable
	{
		private readonly VisualStateMachineBehaviour _machine;
		private readonly List<string> _changes = new List<string>();

		public VisualStateMachineTests()
		{
			Engine.Reset();
			_machine = new GameObject("VisualStateMachine").AddComponent<VisualStateMachineBehaviour>();
			_machine.StateChangedEvent += (connection, payload) => _changes.Add(connection.From.Name + ">" + connection.To.Name);
		}

		public void Dispose()
		{
			Engine.Reset();
		}

		[Fact]
		public void ShippedDataLeadsFromStartStateToTheLobby()
		{
			Assert.Equal("StartState", _machine.CurrentState.Name);

			foreach (var trigger in new[] { Triggers.ToInitialLoader, Triggers.ToPreloader, Triggers.ToGDPR, Triggers.ToLogin, Triggers.To3DLobbyLoader, Triggers.ToLobby })
			{
				_machine.Trigger(trigger, null);
			}

			Assert.Equal("Lobby", _machine.CurrentState.Name);
			Assert.Equal(new[] { "StartState>InitialLoader", "InitialLoader>PreLoader", "PreLoader>GDPR", "GDPR>Login", "Login>Lobby3DPreloader", "Lobby3DPreloader>Lobby" }, _changes);
			// A prefab-backed state carries the prefab paths to load under its container (the lobby, its entry curtains).
			Assert.Equal(typeof(List<string>), _machine.CurrentState.UserDataType);
			Assert.Equal(new[] { "ui/View_Lobby", "ui/View_Lobby3DCurtainOpen" }, (List<string>)_machine.CurrentState.UserData);
		}

		[Fact]
		public void StartupFailuresAndRestartTakeTheirOwnStates()
		{
			_machine.Trigger(Triggers.ToInitialLoader, null);
			_machine.Trigger(Triggers.NativeDialogue, "no network");
			Assert.Equal("NativeDialogue", _machine.CurrentState.Name);
			_machine.Trigger(Triggers.ToPermissions, null);
			_machine.Trigger(Triggers.ToInitialLoader, null);
			_machine.Trigger(Triggers.ToPreloader, null);
			_machine.Trigger(Triggers.ToUserBlocked, null);
			Assert.Equal("UserBlocked", _machine.CurrentState.Name);

			// RestartApp is entered from any state and answers the trigger that leads back.
			Assert.Equal("BackToUserBlocked", _machine.Trigger(Triggers.RestartApp, null));
			Assert.Equal("RestartToPreloader", _machine.CurrentState.Name);
			_machine.Trigger(Triggers.ToInitialLoader, null);
			Assert.Equal("InitialLoader", _machine.CurrentState.Name);
		}

		[Fact]
		public void TriggersFollowOnlyTheLinksOfTheCurrentState()
		{
			// No link back from the loader to the start: no back trigger.
			Assert.Null(_machine.Trigger(Triggers.ToInitialLoader, null));

			// A trigger with no link from the current state throws and leaves the state as it was.
			Assert.Throws<InvalidOperationException>(() => _machine.Trigger(Triggers.ToLobby, null));
			Assert.Equal("InitialLoader", _machine.CurrentState.Name);

			// The back trigger is the earliest link running the other way: here the data's own one,
			// before the BackTo link that the any-state link added.
			Assert.Equal("ToInitialLoader", _machine.Trigger(Triggers.RestartApp, null));
			Assert.Equal("RestartApp", _machine.Trigger(Triggers.BackToInitialLoader, null));
			Assert.Equal("InitialLoader", _machine.CurrentState.Name);
		}

		[Fact]
		public void TheDispatcherGoesBackAlongTheTriggersItDispatched()
		{
			// The presenters' and debug commands' way in: the Dispatcher beside the machine.
			var dispatcher = _machine.gameObject.AddComponent<Dispatcher>();
			dispatcher.Dispatch(Triggers.ToInitialLoader);
			dispatcher.Dispatch(Triggers.RestartApp, "restart");
			Assert.Equal("RestartToPreloader", _machine.CurrentState.Name);

			dispatcher.Back<Triggers>();
			Assert.Equal("InitialLoader", _machine.CurrentState.Name);

			// A step with no way back clears the history: Back then stays where it is.
			dispatcher.Dispatch(Triggers.ToPreloader);
			dispatcher.Back<Triggers>();
			Assert.Equal("PreLoader", _machine.CurrentState.Name);
			Assert.Equal(new[] { "StartState>InitialLoader", "InitialLoader>RestartToPreloader", "RestartToPreloader>InitialLoader", "InitialLoader>PreLoader" }, _changes);
		}

		[Fact]
		public void AGateEnteredAgainWithoutANewEntryStaysThereInsteadOfThrowing()
		{
			var dispatcher = _machine.gameObject.AddComponent<Dispatcher>();
			foreach (var trigger in new[] { Triggers.ToInitialLoader, Triggers.ToPreloader, Triggers.ToGDPR, Triggers.ToLogin, Triggers.To3DLobbyLoader, Triggers.ToLobby })
			{
				_machine.Trigger(trigger, null);
			}

			// A CRM popup through its gate, closed again: the gate leaves by the exit stored on entry.
			dispatcher.EnterGate(Triggers.ToCrm, Triggers.ToCrm);
			dispatcher.Dispatch(Triggers.ToCrm);
			dispatcher.Dispatch(Triggers.ToExit);
			dispatcher.ExitGate();
			Assert.Equal("Lobby", _machine.CurrentState.Name);

			// The gate entered again with no new EnterGate has no exit stored any more.
			dispatcher.Dispatch(Triggers.ToCrm);
			dispatcher.ExitGate();
			Assert.Equal("CrmGate", _machine.CurrentState.Name);
		}

		[Fact]
		public void EveryTriggerTheDataNamesIsATriggersMember()
		{
			var path = Path.Combine(Engine.ResourcesFolder, "Vsm", "StateMachineData.json");
			using (var data = JsonDocument.Parse(File.ReadAllText(path)))
			{
				var links = data.RootElement.GetProperty("Transitions").EnumerateArray().ToList();
				var joined = links.Where(link => link.GetProperty("FromId").GetInt32() != -1).SelectMany(link => new[] { link.GetProperty("FromId").GetInt32(), link.GetProperty("ToId").GetInt32() }).ToList();
				var states = data.RootElement.GetProperty("States").EnumerateArray().Where(state => joined.Contains(state.GetProperty("CanvasId").GetInt32())).Select(state => state.GetProperty("Name").GetString()).ToList();
				var names = links.Select(link => link.GetProperty("Name").GetString())
					// The link entered from any state gives every state that a link between two
					// states joins a way back named after it (one entered only from any state has none).
					.Concat(states.Select(state => "BackTo" + state));

				Triggers parsed;
				Assert.All(names, name => Assert.True(Enum.TryParse(name, out parsed), name));
			}

			// Triggers are kept by number too: the older members keep theirs, the newer come after.
			Assert.Equal(0, (int)Triggers.NetworkLoss);
			Assert.True(Triggers.ToInitialLoader > Triggers.BackToGameDownloadWarning);
		}
	}
}
