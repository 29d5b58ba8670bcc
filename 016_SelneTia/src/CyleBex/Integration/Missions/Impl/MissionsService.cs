/*
 * Fetches missions through the atlas service and relays mission progress pushes that arrive from
 * the data router. For each push, it publishes the user and objectives parts back through the
 * router when they are non-null, then raises MissionProgressUpdated with the whole push.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Integration.Missions.Impl
{
	internal sealed class MissionsService : IMissionsService
	{
		public MissionsService(IAtlasService atlas, IDataRouterService router)
		{
			_atlas = atlas;
			_router = router;

			// The subscription is made in the constructor, so pushes are handled from the moment
			// the service exists.
			router.Subscribe<IMissionProgressPush>(OnMissionProgressReceived);
		}

		/// <summary>
		/// The empty default delegate lets the event be raised without a null check, even when
		/// nothing is subscribed.
		/// </summary>
		public event Action<IMissionProgressPush> MissionProgressUpdated = delegate { };

		public IPromise<IMissionsData> GetMissions(int? gameId = default)
		{
			// A null gameId is passed through to the atlas service unchanged.
			return _atlas.GetMissions(gameId);
		}

		private void OnMissionProgressReceived(IMissionProgressPush data)
		{
			if (data.User != null)
			{
				_router.Publish(data.User);
			}

			if (data.Objectives != null)
			{
				_router.Publish(data.Objectives);
			}

			MissionProgressUpdated(data);
		}

		private IAtlasService _atlas;
		private IDataRouterService _router;
	}
}
