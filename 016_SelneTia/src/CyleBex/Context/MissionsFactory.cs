/*
 * Builds a missions service from a MissionsManager, which gets the time source and a
 * DeferredCallFactory, and passes the atlas, router, update controller, reachability, push service
 * and user service straight through. Unlike the CRM and push factories, each call makes a new
 * service rather than reusing a process-wide one.
 */
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.Missions.v2;
using SelneTia.CyleBex.Integration.Missions.v2.Impl;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.Session;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Context
{
	internal class MissionsFactory
	{
		public static IMissionsService CreateService(IAtlasService atlas, IDataRouterService router, IUpdateController updateController, ITime time, 
		                                             INetworkReachability networkReachability, IFayeService faye, IUserService user)
		{
			MissionsManager model = new MissionsManager(time, new DeferredCallFactory());

			MissionsService missionsService = new MissionsService(model, atlas, router, updateController, networkReachability, faye, user);
			return missionsService;
		}
	}
}
