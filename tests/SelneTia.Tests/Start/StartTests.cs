using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.SceneManagement;
using Xunit;

namespace SelneTia.Tests.Start
{
	/// <summary>
	/// The start as the Player makes it (scene 0, the bootstrapper, scene 1), against the server
	/// stand-in on a free port: config.json is the project's with atlasHost moved to that port.
	/// </summary>
	[Collection("Engine")]
	public class StartTests : IDisposable
	{
		private readonly string _project = Player.FindProject(AppContext.BaseDirectory);
		private readonly string _home = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
		private readonly List<string> _log = new List<string>();
		private readonly int _port = FreePort();
		private StandInServer _server;

		public StartTests()
		{
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			if (_server != null)
			{
				_server.Stop();
			}
			Engine.Reset();
			Directory.Delete(_home, true);
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			lock (_log)
			{
				_log.Add(type + ": " + condition);
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private void StartServer(bool refuseInstall)
		{
			_server = new StandInServer(_port, Path.Combine(_project, "stubs", "Server", "data"));
			_server.State.Settings["refuse_install"] = refuseInstall;
			_server.Start();
		}

		private bool Logged(string text)
		{
			lock (_log)
			{
				return _log.Exists(line => line.Contains(text));
			}
		}

		[Fact]
		public void Start_BootstrapperBuildsCoreTech_LoadsTheMainScene_AndATypedCommandAnswers()
		{
			StartServer(false);
			Player player = StartPlayer();

			// Scene 0's bootstrapper: the logger, CoreTechContext.Init's services, New Relic, then
			// the main scene loaded additively and scene 0 unloaded.
			Assert.True(player.RunUntil(() => SceneManager.GetSceneByName(Scenes.MainScene).isLoaded, 5f));
			Assert.True(Logged("Initializing Atlas service"));
			Assert.True(Logged("Initializing NewRelic service"));
			player.RunUntil(() => !SceneManager.GetSceneByName(Scenes.BootstrapScene).isLoaded, 1f);
			Assert.False(SceneManager.GetSceneByName(Scenes.BootstrapScene).isLoaded);

			// config.json enables the console; the main scene's DebugCommandRegister registered the commands.
			player.Type("Storage PrintFreeSpace");
			Assert.True(player.RunUntil(() => Logged("SpaceLeft: "), 1f));
		}

		private Player StartPlayer()
		{
			Engine.Reset();
			Player player = new Player(_project, _home);
			string config = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config.json"));
			Application.streamingAssetsPath = Path.Combine(_home, "StreamingAssets");
			Directory.CreateDirectory(Application.streamingAssetsPath);
			File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "config.json"), config.Replace("127.0.0.1:8780", "127.0.0.1:" + _port));
			player.Start();
			return player;
		}
	}
}
