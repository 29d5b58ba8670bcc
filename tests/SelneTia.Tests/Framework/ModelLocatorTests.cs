/*
 * Checks a ModelLocator subclass that sits on a GameObject and has a DataRouterComponent on a
 * child object. The constructor resets engine and process statics, gives the locator the
 * no-context value and builds the router child, and Dispose destroys the locator and resets again.
 * The locator builds its models only at the first Get, by running CreateModels, which calls the
 * test's Models callback. So each test must assign that callback before its first Get. The tests
 * cover lookup by type, the lifecycle calls a model receives, delivery of routed data by published
 * type, and the error queue's ordering, dropping and signalling rules.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using ContextError = SelneTia.Framework.Mvp.Models.Errors.Error;
using ContextErrorModel = SelneTia.Framework.Mvp.Models.Errors.Impl.ErrorModel;
using Error = SelneTia.Framework.Mvp.Models.Messages.Error;
using ErrorModel = SelneTia.Framework.Mvp.Models.Messages.ErrorModel;
using IErrorModel = SelneTia.Framework.Mvp.Models.Errors.IErrorModel;

namespace SelneTia.Tests.Framework
{
	/// <summary>
	/// Models joined as the program's locator joins them: a router over the DataRouterComponent
	/// under the locator, the error model first, the other models behind it.
	/// </summary>
	[Collection("Engine")]
	public class ModelLocatorTests : IDisposable
	{
		/// <summary>
		/// CreateModels builds the router wrapper and the messages ErrorModel first, then passes
		/// both to the Models callback so each test picks the remaining models; Add exposes the
		/// protected AddModel to that callback.
		/// </summary>
		private class Locator : ModelLocator
		{
			/// <summary>
			/// The default empty delegate means a test that sets nothing still gets a locator
			/// holding only the messages ErrorModel; the field is read once, inside CreateModels.
			/// </summary>
			public Action<Locator, IDataRouter, ErrorModel> Models = delegate { };

			protected override void CreateModels()
			{
				// The DataRouterComponent looked up here is the one the test constructor adds on a
				// child of the locator's object, so that child must exist before the first Get.
				var router = new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>());
				var errorModel = new ErrorModel(this, router);
				// Added before the callback runs, so this model is the earliest IModel; that is
				// why Get<IModel> in the first test yields an ErrorModel.
				AddModel(errorModel);
				Models(this, router, errorModel);
			}

			public void Add(IModel model)
			{
				AddModel(model);
			}
		}

		private readonly Locator _locator;
		private readonly DataRouterComponent _router;

		public ModelLocatorTests()
		{
			// Clears engine and process state left by earlier tests in the same "Engine"
			// collection, which xUnit runs one after another.
			Engine.Reset();
			ProcessStatics.Forget();
			_locator = new GameObject("Models").AddComponent<Locator>();
			// Set before any Get, so context-form models receive this exact object, as the Probe
			// test asserts.
			_locator.SetCoreTechContext(Statics.NoContext);
			var coreTech = new GameObject("CoreTech");
			coreTech.transform.SetParent(_locator.transform);
			_router = coreTech.AddComponent<DataRouterComponent>();
		}

		public void Dispose()
		{
			// Destroyed, so its models leave the router, whose subscriptions outlive Engine.Reset.
			if (_locator != null)
			{
				// Several tests destroy the locator's object themselves, and this guard covers
				// that case; destroying it is what detaches the models from the router.
				UnityEngine.Object.DestroyImmediate(_locator.gameObject);
			}
			Engine.Reset();
			ProcessStatics.Forget();
		}

		/// <summary>
		/// Builds an IPlayer the way the program receives one, by deserializing a connect reply
		/// whose user carries the given account id and a balance of 10.
		/// </summary>
		internal static IPlayer Player(string accountId)
		{
			// The player arrives inside the server's replies, e.g. as the Facebook connect reply's user.
			ParseException ex;
			var reply = Factory<IFacebookConnectedData>.Deserialize("{\"user\": {\"platform_account_id\": \"" + accountId + "\", \"balance\": 10}}", out ex);
			// The parse exception's text becomes the failure message, so a bad reply shows why it
			// failed.
			Assert.True(ex == null, ex == null ? null : ex.ToString());
			return reply.User;
		}

		[Fact]
		public void LocatorCreatesModelsAtTheFirstGetAndFindsThemByType()
		{
			// Two models of the same type, one added before the user model and one after, to show
			// which of them a lookup returns.
			var first = new ContextErrorModel();
			var second = new ContextErrorModel();
			UserModel user = null;
			_locator.Models = (locator, router, errorModel) =>
			{
				locator.Add(first);
				user = new UserModel(locator, router, errorModel);
				locator.Add(user);
				locator.Add(second);
			};
			// The callback has not run yet, so the model creation really is deferred to the first
			// Get below.
			Assert.Null(user);

			var found = _locator.Get<IUserModel>();
			Assert.Same(user, found);
			// The earliest added model of a type is the one found.
			Assert.Same(first, _locator.Get<IErrorModel>());
			Assert.IsType<ErrorModel>(_locator.Get<IModel>());
			// Asking for a type that was never added throws KeyNotFoundException, with a message
			// that names the requested interface.
			var missing = Assert.Throws<KeyNotFoundException>(() => _locator.Get<ILevelUpModel>());
			Assert.Equal("ILevelUpModel not found. Was it added to the ModelLocator?", missing.Message);
		}

		/// <summary>
		/// A context-form model (made without a locator) that records what the locator hands it.
		/// </summary>
		private class Probe : Model
		{
			/// <summary>
			/// Records each lifecycle call in order, so the assertion can check both how often each
			/// call came and in what sequence.
			/// </summary>
			public readonly List<string> Calls = new List<string>();
			public IModelLocator GivenLocator { get { return ModelLocator; } }
			public SelneTia.CyleBex.Context.ICoreTechContext GivenContext { get { return CoreTechContext; } }

			protected override void Initialize() { Calls.Add("Initialize"); }
			public override void Reset() { Calls.Add("Reset"); }
			protected override void Dispose() { Calls.Add("Dispose"); }
		}

		[Fact]
		public void ContextFormModelsGetTheLocatorAndItsContextOnceAllAreAdded()
		{
			var probe = new Probe();
			_locator.Models = (locator, router, errorModel) => locator.Add(probe);

			_locator.Get<Probe>();
			// The second Get must not initialize again; the single "Initialize" entry in Calls
			// proves the models are set up only once.
			_locator.Get<Probe>();
			_locator.ResetModels();
			// Destroying the locator's object is what delivers Dispose to the models.
			UnityEngine.Object.DestroyImmediate(_locator.gameObject);

			Assert.Same(_locator, probe.GivenLocator);
			Assert.Same(Statics.NoContext, probe.GivenContext);
			Assert.Equal(new[] { "Initialize", "Reset", "Dispose" }, probe.Calls);
		}

		[Fact]
		public void RouterDeliversPublishedDataToTheModelsSubscribedToItsType()
		{
			// The UserModel is given the router, and through it subscribes to the data types it
			// stores.
			_locator.Models = (locator, router, errorModel) => locator.Add(new UserModel(locator, router, errorModel));
			var user = _locator.Get<UserModel>();

			_router.Publish(Player("fb-1"));
			// An empty array published as IEnumerable<ILevel> sets UserLevels to an empty
			// sequence, which the Assert.Empty below relies on.
			_router.Publish<IEnumerable<ILevel>>(new ILevel[0]);
			// Data is delivered by the type it is published as.
			_router.Publish<object>(Player("fb-2"));

			// Still "fb-1": the player published as object never reached the subscription for
			// IPlayer.
			Assert.Equal("fb-1", user.PlatformAccountId.Value);
			Assert.Empty(user.UserLevels.Value);
		}

		[Fact]
		public void ErrorPostedToTheErrorModelReachesItsSubscribers()
		{
			// The locator's own messages ErrorModel does not match this IErrorModel type, as the
			// first test also shows, so Get returns the model added here.
			_locator.Models = (locator, router, errorModel) => locator.Add(new ContextErrorModel());
			var errors = _locator.Get<IErrorModel>();
			int signals = 0;
			errors.Subscribers += () => signals++;

			errors.Post(new ContextError("ERROR_BONUS_INVALID"));

			// One post while the model is enabled gives exactly one signal.
			Assert.Equal(1, signals);
			Assert.Equal("ERROR_BONUS_INVALID", errors.Peek().Description);
		}

		[Fact]
		public void ErrorQueueKeepsPriorityOrderAndDropsRepeatsAndWeakerErrorsOfAGroup()
		{
			// Built without a locator: the error queue works on its own.
			var errors = new ContextErrorModel();
			int signals = 0;
			errors.Subscribers += () => signals++;
			// While disabled, posts queue silently; Enable then sends a single signal for all six
			// posts, not one per post.
			errors.Disable();

			// Trace: "low", "high" and "default" are queued; the second "default" is a repeat and
			// is dropped; "stronger" opens group g; "weaker" is dropped because g already holds a
			// stronger error. Popping then gives the high errors in posting order, then default,
			// then low.
			errors.Post(new ContextError("low", priority: ContextError.PriorityLow));
			errors.Post(new ContextError("high", priority: ContextError.PriorityHigh));
			errors.Post(new ContextError("default"));
			errors.Post(new ContextError("default"));
			errors.Post(new ContextError("stronger", group: "g", priority: ContextError.PriorityHigh));
			errors.Post(new ContextError("weaker", group: "g", priority: ContextError.PriorityLow));
			Assert.Equal(0, signals);
			errors.Enable();

			Assert.Equal(1, signals);
			var order = new List<string>();
			while (errors.Any())
			{
				order.Add(errors.Pop().Description);
			}
			Assert.Equal(new[] { "high", "stronger", "default", "low" }, order);
		}

		[Fact]
		public void ErrorQueueKeepsErrorsOfOnePriorityInTheOrderPosted_AndDropsARepeatOfALaterOne()
		{
			var errors = new ContextErrorModel();

			errors.Post(new ContextError("first"));
			errors.Post(new ContextError("second"));
			errors.Post(new ContextError("third"));
			// The repeat is dropped and the earlier "second" keeps its place ahead of "third".
			errors.Post(new ContextError("second"));

			var order = new List<string>();
			while (errors.Any())
			{
				order.Add(errors.Pop().Description);
			}
			Assert.Equal(new[] { "first", "second", "third" }, order);
		}

		[Fact]
		public void ModelsFollowTheLocatorsResetAndDestroy()
		{
			// A context-form error model, alongside the messages ErrorModel that the locator
			// always adds.
			var context = new ContextErrorModel();
			UserModel user = null;
			_locator.Models = (locator, router, errorModel) =>
			{
				locator.Add(context);
				user = new UserModel(locator, router, errorModel);
				locator.Add(user);
			};
			var errors = _locator.Get<ErrorModel>();
			errors.Post(Error.InvalidBonus);
			context.Post(new ContextError("E"));
			int contextSignals = 0;
			// The subscription comes after "E" is posted, so only posts after this point are
			// counted.
			context.Subscribers += () => contextSignals++;

			// ResetModels empties the queues of both kinds of error model.
			_locator.ResetModels();
			Assert.False(errors.Any());
			Assert.False(context.Any());

			UnityEngine.Object.DestroyImmediate(_locator.gameObject);
			context.Post(new ContextError("F"));
			_router.Publish(Player("fb-3"));
			// The error model is a plain queue and still signals; the user model has left the router.
			Assert.Equal(1, contextSignals);
			// No player was published before the destroy, so a null id shows that the "fb-3"
			// publish never reached the user model.
			Assert.Null(user.PlatformAccountId.Value);
		}
	}
}
