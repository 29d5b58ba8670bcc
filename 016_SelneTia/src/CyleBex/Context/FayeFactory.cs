/*
 * Creates the push service and drains its queued actions on the main update loop. On each update
 * the handler checks the queue, then runs actions one by one until GetNextAction returns null. An
 * action that throws is logged at debug level, and the loop moves on to the next one.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.Faye.Impl;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Context
{
	internal class FayeFactory
	{
		public static IFayeService CreateService(IDataRouterService router, IAnalyticsEventService analytics, IUnityLifecycle unityLifecycle, IUserService user)
		{
			// Kept as the process's push service, which the scene's FayeComponent reads, so one
			// client takes each push.
			FayeService service = CoreTechSingleton.GetOrAddSingletonObject(() => new FayeService(router, analytics, user));

			unityLifecycle.OnUpdate += () => 
			{
				// Skips the drain on frames with nothing queued.
				if (service.IsActionQueueEmpty())
					return;

				Action action;
				do
				{
					action = service.GetNextAction();
					if (action != null)
					{
						try
						{
							action();
						}
						catch (Exception e)
						{
							Log.Debug(service, "Exception when executing Faye action: {0}", e.ToString());
						}
					}
				} while (action != null);
			};

			return service;
		}
	}
}
