/*
 * Runs CoreTechContext.Init against a StandInServer on a free port. xUnit builds a new instance
 * per test, so each test gets a reset engine, its own temporary root, a running server and a
 * context with no kept API token, all torn down in Dispose. StartSession and PlaceBet drive Atlas
 * promises through EngineLoop.Run, which hands back the failing exception or null. Tests steer
 * replies by editing the server's State between calls and read its counters and events.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Backend
{
    /// <summary>
    /// CoreTechContext.Init as the bootstrapper calls it, against the server stand-in on a free port.
    /// </summary>
    [Collection("Engine")]
    public class CoreTechContextTests : IDisposable
    {
        private const string Version = "1.2.3";
        /// <summary>
        /// A fresh folder name for every test instance, so no test sees files another left; Dispose
        /// deletes it recursively.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"));
        private readonly int _port = EngineLoop.FreePort();
        /// <summary>
        /// Not readonly: the consent retry test stops this server and starts a new one on the same
        /// port.
        /// </summary>
        private StandInServer _server;
        private readonly CoreTechContext _context = new CoreTechContext();

        public CoreTechContextTests()
        {
            Engine.Reset();
            Directory.CreateDirectory(_root);
            _server = StartServer();
            var helper = new GameObject("UnityHelper").AddComponent<UnityHelper>();
            // The one UnityHelper component is passed for both helper arguments.
            _context.Init("Cashman", Version, EnvironmentType.Staging, _root, helper, helper);
            _context.Atlas.Version = Version;
            // The kept API token lives in the persistent store: each test starts with none.
            FileManagerFactory.WipeAllPersistentData();
        }

        public void Dispose()
        {
            // Stops the server before resetting the engine, then removes the test's root folder
            // with its contents.
            _server.Stop();
            Engine.Reset();
            Directory.Delete(_root, true);
        }

        private StandInServer StartServer([CallerFilePath] string here = "")
        {
            // CallerFilePath gives this source file's path, so the server's data folder is found
            // relative to the test source rather than the working directory.
            var server = new StandInServer(_port, Path.Combine(Path.GetDirectoryName(here), "../../../stubs/Server/data"));
            server.Start();
            return server;
        }

        private IInitData StartSession()
        {
            IInitData init;
            // A null exception means the session started; init then holds what the server's init
            // sent back.
            Assert.Null(EngineLoop.Run(_context.Atlas.Init(EnvironmentType.Staging, _server.BaseUrl), out init));
            return init;
        }

        private Exception PlaceBet(long wager)
        {
            IBetPlacedData placed;
            // Only the wager varies between calls; the returned exception is null on success, so
            // callers assert on it directly.
            return EngineLoop.Run(_context.Atlas.PlaceBet(new PlaceBetRequest { UserId = "1", GameId = 100, Wager = wager, Token = 1, SessionId = "s" }), out placed);
        }

        [Fact]
        public void Init_BuildsEveryService_AndTheSessionStartsOnTheGivenHost()
        {
            // Reads every public property of the interface and of the class by reflection, so a
            // service added to either is checked without editing this test.
            foreach (var property in typeof(ICoreTechContext).GetProperties().Concat(typeof(CoreTechContext).GetProperties()))
            {
                var value = property.GetValue(_context);
                // No live-ops service is built; every other property holds its service.
                Assert.True(value != null || property.Name == "LiveOps", property.Name);
            }

            var init = StartSession();
            Assert.Equal(1, _server.State.Installs);
            Assert.Equal(1, _server.State.Inits);
            Assert.Equal(_server.State.ApiToken, _context.App.ApiToken);
            Assert.NotNull(init.Settings);

            // A later start reuses the kept token: no second install.
            StartSession();
            Assert.Equal(1, _server.State.Installs);
            Assert.Equal(2, _server.State.Inits);
        }

        [Fact]
        public void RequestBodies_FormFieldsAndJsonReachTheServer()
        {
            StartSession();
            // Install goes as form fields.
            Assert.Contains(_server.State.Events, e => e.Contains("install: device " + _context.App.Device.DeviceId) && e.Contains("version " + Version));

            // A bet goes as JSON with its wager under gdk_params.
            var balance = _server.State.Balance;
            Assert.Null(PlaceBet(700));
            // The bet of 700 comes straight off the server's balance, so the wager arrived in the
            // JSON body.
            Assert.Equal(balance - 700, _server.State.Balance);
        }

        [Fact]
        public void AtlasErrors_MapToTheirExceptionsAndAccountStates()
        {
            StartSession();
            AtlasException routed = null;
            VersionRequiredException versionRouted = null;
            _context.Router.Subscribe<AtlasException>(e => routed = e);
            _context.Router.Subscribe<VersionRequiredException>(e => versionRouted = e);

            // Error headers on a 200 reply.
            var error = Assert.IsType<AtlasException>(PlaceBet(long.MaxValue));
            // A wager of long.MaxValue is more than any balance, so the server answers with the
            // insufficient-balance error; the router hands subscribers the same exception
            // instance.
            Assert.Equal(AtlasError.InsufficientBalance, error.Error);
            Assert.Same(error, routed);

            // A required version in any reply.
            _server.State.Settings["version"] = JsonNode.Parse("{\"required\": {\"version\": \"9.0.0\", \"upgrade_url\": \"http://127.0.0.1/upgrade\"}}");
            // Required version 9.0.0 is above the client's 1.2.3, so even a bet of 1 fails; the
            // setting is then cleared for later sessions.
            var versionError = Assert.IsType<VersionRequiredException>(PlaceBet(1));
            Assert.Same(versionError, versionRouted);
            _server.State.Settings["version"] = null;

            // A blocked account in init reaches its subscribers and the age verifier.
            IAccountStatus status = null;
            _context.Router.Subscribe<IAccountStatus>(a => status = a);
            var unblockBy = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds();
            _server.State.Settings["account_status"] = JsonNode.Parse("{\"blocked\": true, \"display_text\": \"Come back later\", \"reason\": \"user_request\", \"unblock_by\": " + unblockBy + "}");
            StartSession();
            Assert.True(status.Blocked);
            // Compared in whole Unix seconds, since the value sent to the server was already
            // truncated to seconds.
            Assert.Equal(unblockBy, new DateTimeOffset(status.UnblockBy).ToUnixTimeSeconds());
            Assert.Equal("Come back later", _context.AgeVerifier.DisplayText);
            Assert.Equal(BlockReason.UserRequest, _context.AgeVerifier.Reason);
        }

        [Fact]
        public void FailedConsentCheck_FailsTheRequest_AndTheCallersRetryIsCheckedOnceTheServerAnswers()
        {
            StartSession();
            // With the server stopped, the consent check made by RequestConsent cannot reach it.
            _server.Stop();

            // The caller (the GDPR screen) decides on retries: the failed check fails its request.
            var consent = _context.GDPR.RequestConsent(text => { var p = new Promise(); p.Dispatch(); return p; });
            // EngineLoop.Frames runs frames until the promise leaves Pending.
            EngineLoop.Frames(() => consent.State != BasePromise.PromiseState.Pending);
            Assert.Equal(BasePromise.PromiseState.Rejected, consent.State);

            // A new server on the same port; the context's base URL is unchanged, so the retry
            // reaches it and resolves.
            _server = StartServer();
            var retry = _context.GDPR.RequestConsent(text => { var p = new Promise(); p.Dispatch(); return p; });
            EngineLoop.Frames(() => retry.State != BasePromise.PromiseState.Pending);
            Assert.Equal(BasePromise.PromiseState.Resolved, retry.State);
        }

        [Fact]
        public void ConsentRequestedBeforeTheServerNamesItsUrl_IsCheckedOnceItHas()
        {
            // No consent URL before init: the request succeeds at once.
            Assert.Equal(BasePromise.PromiseState.Resolved, _context.GDPR.RequestConsent().State);

            StartSession();
            _server.State.Settings["gdpr_consent_required"] = true;
            string asked = null;
            var consent = _context.GDPR.RequestConsent(text => { asked = text; return new Promise(); });
            // Still pending right after the call: the check runs over later frames, and the
            // callback's promise is never dispatched.
            Assert.Equal(BasePromise.PromiseState.Pending, consent.State);
            EngineLoop.Frames(() => asked != null);
            Assert.Equal("We use your data to run the game.", asked);
        }
    }
}
