using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIn.Player;
using StandIn.Server;
using Xunit;

namespace SelneTia.Tests.Start
{
	/// <summary>
	/// The start as the README's command makes it: the Player program (scene 0, the bootstrapper,
	/// scene 1) in a process of its own on a new install, against the server stand-in on a free
	/// port; its StreamingAssets are the build's with config.json's atlasHost moved to that port.
	/// </summary>
	public class StartTests : IDisposable
	{
		private readonly string _project = Player.FindProject(AppContext.BaseDirectory);
		private readonly string _home = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
		private readonly List<string> _log = new List<string>();
		private readonly int _port = EngineLoop.FreePort();
		private StandInServer _server;
		private Process _player;

		public void Dispose()
		{
			if (_player != null)
			{
				if (!_player.HasExited)
				{
					_player.Kill();
				}
				_player.WaitForExit();
				_player.Dispose();
			}
			if (_server != null)
			{
				_server.Stop();
			}
			Directory.Delete(_home, true);
		}

		private void StartServer(bool refuseInstall)
		{
			_server = new StandInServer(_port, Path.Combine(_project, "stubs", "Server", "data"));
			_server.State.Settings["refuse_install"] = refuseInstall;
			_server.Start();
		}

		private void StartPlayer()
		{
			string build = Path.Combine(_project, "016_SelneTia", "StreamingAssets");
			string streamingAssets = Path.Combine(_home, "StreamingAssets");
			foreach (string file in Directory.GetFiles(build, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(streamingAssets, Path.GetRelativePath(build, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string config = Path.Combine(streamingAssets, "config.json");
			File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8780", "127.0.0.1:" + _port));

			ProcessStartInfo start = new ProcessStartInfo("dotnet");
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			foreach (string argument in new[] { "--home", Path.Combine(_home, "Player"), "--streaming-assets", streamingAssets, "--seconds", "60" })
			{
				start.ArgumentList.Add(argument);
			}
			start.WorkingDirectory = _project;
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			_player = Process.Start(start);
			_player.OutputDataReceived += OnLine;
			_player.ErrorDataReceived += OnLine;
			_player.BeginOutputReadLine();
			_player.BeginErrorReadLine();
		}

		private void OnLine(object sender, DataReceivedEventArgs e)
		{
			if (e.Data != null)
			{
				lock (_log)
				{
					_log.Add(e.Data);
				}
			}
		}

		private bool Logged(string text)
		{
			lock (_log)
			{
				return _log.Exists(line => line.Contains(text));
			}
		}

		private static bool WaitUntil(Func<bool> condition, double seconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < seconds)
			{
				if (condition())
				{
					return true;
				}
				Thread.Sleep(50);
			}
			return condition();
		}

		[Fact]
		public void Start_InstallsThenInits_TheInitDataReachesTheModels_ATypedCommandAnswers_AndAGuestReachesTheLobby()
		{
			StartServer(false);
			StartPlayer();

			// Scene 0's bootstrapper builds CoreTech and loads the main scene; its state machine
			// starts the application model, which installs (no token stored yet) and inits.
			Assert.True(WaitUntil(() => _server.State.Inits == 1, 30));
			Assert.Equal(1, _server.State.Installs);

			// The wallet model holds the balance the server served; the console answers from it.
			Assert.True(WaitUntil(() => TypeAgain("User PrintServerBalance"), 10));

			// The preloader then fetches the lobby's bundles and the GDK package from the server,
			// asks for GDPR consent and, with no Facebook session, opens the login screen.
			Assert.True(WaitUntil(() => Logged("Object loaded View_Login"), 30));

			// A tap on "play as guest" loads the 3D lobby's scene and opens the lobby.
			_player.StandardInput.WriteLine(Player.TapPrefix + "LoginAsGuestButton");
			Assert.True(WaitUntil(() => Logged("Object loaded View_Lobby3DPreloader"), 10));
			Assert.True(WaitUntil(() => Logged("Object loaded View_Lobby (UnityEngine.GameObject)"), 10));

			// The lobby's games are the server's (data/games.json).
			_player.StandardInput.WriteLine("Game PrintGames");
			Assert.True(WaitUntil(() => Logged("Games: Cash Falls, Gold Rush, Lucky Reels"), 5));
		}

		// The balance arrives a moment after init: the line is typed again until the model answers
		// with the server's.
		private bool TypeAgain(string line)
		{
			_player.StandardInput.WriteLine(line);
			Thread.Sleep(200);
			return Logged("ServerBalance: " + _server.State.Balance);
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
			StartPlayer();

			Assert.True(WaitUntil(() => Logged("Native dialog"), 30));
			Assert.True(Logged("Unable to connect to the server"));
			Assert.True(_server == null || _server.State.Inits == 0);
		}
	}
}
