/*
 * Builds the visual state machine from JSON that is placed in the engine's resources before the
 * behaviour is added, because the machine reads that data on Awake. Every state change is recorded
 * as text. The tests check that a trigger moves the machine along a link and returns the name of
 * the trigger that leads back.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.StateMachine.Impl;
using SelneTia.Framework.VisualStateMachine;
using StateMachineEvents;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Framework
{
	/// <summary>
	/// The Framework's visual state machine, built on Awake from its data in Resources and moved by
	/// the program's triggers.
	/// </summary>
	[Collection("Engine")]
	public class StateMachineTests : IDisposable
	{
		/// <summary>
		/// The transitions refer to states by CanvasId. The NetworkLoss transition, with FromId -1,
		/// is the any-state link exercised in the second test. Single quotes keep the JSON readable
		/// inside a verbatim string.
		/// </summary>
		private const string Data = @"{
			'States': [
				{ 'Name': 'Lobby', 'CanvasId': 1, 'DefaultState': true, 'Assets': [ 'ui/View_Lobby' ] },
				{ 'Name': 'Shop', 'CanvasId': 2, 'Layer': 2, 'Assets': [ 'ui/View_Shop' ] },
				{ 'Name': 'PreLoader', 'CanvasId': 4, 'Assets': [ 'ui/View_Preloader' ] },
				{ 'Name': 'NetworkLoss', 'CanvasId': 5, 'Layer': 3 } ],
			'Transitions': [
				{ 'Name': 'ToShop', 'FromId': 1, 'ToId': 2 },
				{ 'Name': 'ToLobby', 'FromId': 2, 'ToId': 1 },
				{ 'Name': 'RestartApp', 'FromId': 1, 'ToId': 4 },
				{ 'Name': 'NetworkLoss', 'FromId': -1, 'ToId': 5 } ] }";

		private readonly VisualStateMachineBehaviour _stateMachine;
		private readonly List<string> _changes = new List<string>();

		public StateMachineTests()
		{
			Engine.Reset();
			// Must come before AddComponent, because Awake builds the machine from this resource;
			// the quotes are turned into real JSON double quotes here.
			Engine.AddResource("Vsm/StateMachineData", new TextAsset(Data.Replace('\'', '"')));
			_stateMachine = new GameObject("StateMachine").AddComponent<VisualStateMachineBehaviour>();
			// Each change is logged as "From -Trigger-> To payload", the format the assertions
			// compare against.
			_stateMachine.StateChangedEvent += (connection, payload) => _changes.Add(connection.From.Name + " -" + connection.Trigger + "-> " + connection.To.Name + " " + payload);
		}

		public void Dispose()
		{
			Engine.Reset();
		}

		[Fact]
		public void TriggerMovesTheMachineAlongItsLinkAndNamesTheWayBack()
		{
			Assert.Equal("Lobby", _stateMachine.CurrentState.Name);

			string back = _stateMachine.Trigger(Triggers.ToShop, "payload");

			Assert.Equal("Shop", _stateMachine.CurrentState.Name);
			Assert.Equal(StateLayer.Popup, _stateMachine.CurrentState.Model.Layer);
			// ToShop runs from Lobby (1) to Shop (2), and ToLobby runs from 2 back to 1, so
			// ToLobby is named as the way back.
			Assert.Equal("ToLobby", back);
			Assert.Equal(new[] { "Lobby -ToShop-> Shop payload" }, _changes);

			// A link with no link back returns no way back.
			_stateMachine.Trigger(Triggers.ToLobby);
			// RestartApp runs from 1 to 4, and no transition runs from 4 to 1, so it returns null.
			Assert.Null(_stateMachine.Trigger(Triggers.RestartApp));
			Assert.Equal("PreLoader", _stateMachine.CurrentState.Name);
		}

		[Fact]
		public void AnyStateLinkLeadsBackToTheStateItCameFrom()
		{
			_stateMachine.Trigger(Triggers.ToShop);

			// The any-state link gets a way back to every state, named after the state.
			string back = _stateMachine.Trigger(Triggers.NetworkLoss);
			Assert.Equal("NetworkLoss", _stateMachine.CurrentState.Name);
			// The name is "BackTo" followed by the state that was left.
			Assert.Equal("BackToShop", back);

			// The returned name parses as a Triggers member, so the way back can be fired like any
			// other trigger.
			_stateMachine.Trigger((Triggers)Enum.Parse(typeof(Triggers), back));
			Assert.Equal("Shop", _stateMachine.CurrentState.Name);
		}
	}
}
