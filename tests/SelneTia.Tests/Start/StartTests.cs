using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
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
		// One port for the whole run: the configuration storage reads config.json once a process.
		private static readonly int Port = FreePort();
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
			AndroidJavaObject.JavaSide = null;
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
			_server = new StandInServer(Port, Path.Combine(_project, "stubs", "Server", "data"));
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
		public void Start_InstallsThenInits_TheInitDataReachesTheModels_AndATypedCommandAnswers()
		{
			StartServer(false);
			Player player = StartPlayer();

			// Scene 0's bootstrapper builds CoreTech and loads the main scene; its state machine
			// starts the application model, which installs (no token stored yet) and inits.
			Assert.True(player.RunUntil(() => _server.State.Inits == 1, 15f));
			Assert.Equal(1, _server.State.Installs);
			Assert.False(SceneManager.GetSceneByName(Scenes.BootstrapScene).isLoaded);

			// The wallet model holds the balance the server served; the console answers from it.
			player.Type("User PrintServerBalance");
			Assert.True(player.RunUntil(() => Logged("ServerBalance: " + _server.State.Balance), 2f));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void Start_WhenTheInstallFails_ShowsTheConnectionErrorDialog(bool serverRefuses)
		{
			// Either the server refuses the install (an Atlas error) or nothing answers on the port.
			if (serverRefuses)
			{
				StartServer(true);
			}
			Player player = StartPlayer();

			Assert.True(player.RunUntil(() => Logged("Native dialog"), 15f));
			Assert.True(Logged("Unable to connect to the server"));
			Assert.True(_server == null || _server.State.Inits == 0);
		}

		private Player StartPlayer()
		{
			Engine.Reset();
			// A start is a new process on a new install: the reachability singleton of an earlier one
			// (still pinging that start's server) goes, and the stores it kept (the API token) are wiped.
			typeof(PingConnectivity).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			FileManagerFactory.WipeAllPersistentData();
			Player player = new Player(_project, _home);
			string build = Application.streamingAssetsPath;
			Application.streamingAssetsPath = Path.Combine(_home, "StreamingAssets");
			Directory.CreateDirectory(Application.streamingAssetsPath);
			foreach (string file in Directory.GetFiles(build, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(Application.streamingAssetsPath, Path.GetRelativePath(build, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string config = Path.Combine(Application.streamingAssetsPath, "config.json");
			File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8780", "127.0.0.1:" + Port));
			player.Start();
			return player;
		}
	}
}
