/*
 * Keeps a local inventory of drip packages and subscriptions in step with data arriving from the
 * router, and lets readers query it and listen for its changes. Routed init data and recurring
 * rewards updates go through Update into the IInventoryWriter model, and the events are thin
 * pass-throughs to that model's own events. Refresh asks the backend for a recurring rewards
 * update, and a change of player clears the model.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains;
using SelneTia.CyleBex.Domains.Inventory;
using SelneTia.CyleBex.Domains.Rewards;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Analytics.Impl;
using SelneTia.CyleBex.Integration.Rewards;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.User;
using IDripPackage = SelneTia.CyleBex.Domains.Inventory.IDripPackage;
using ISubscription = SelneTia.CyleBex.Domains.Inventory.ISubscription;

namespace SelneTia.CyleBex.Integration.Inventory.Impl
{
	public class InventoryService : IInventoryService, IInventoryReader
	{
		private string _gameAccountId;

		private readonly IInventoryWriter _model;
		private readonly IAtlasService _atlas;
		private readonly IDataRouterService _router;

		/// <summary>
		/// The packages and subscriptions come with init data and with every recurring rewards
		/// update; another player empties the inventory.
		/// </summary>
		public InventoryService(IInventoryWriter model, IAtlasService atlas, IDataRouterService router, IUserService user)
		{
			_model = model;
			_atlas = atlas;
			_router = router;
			// Both message types carry the same two parts, so they share one update path.
			_router.Subscribe<IInitData>(data => Update(data.DripPackages, data.Subscriptions));
			_router.Subscribe<IRecurringRewardsUpdatesData>(data => Update(data.DripPackages, data.Subscriptions));
			user.UserChanged += OnPlayerChanged;
		}

		/// <summary>
		/// A part the data leaves out stays as it is.
		/// </summary>
		void Update(IEnumerable<SelneTia.CyleBex.DataContracts.IDripPackage> dripPackages, IEnumerable<SelneTia.CyleBex.DataContracts.ISubscription> subscriptions)
		{
			// Null means the message left that part out; an empty sequence is still handed to the
			// model.
			if (dripPackages != null)
			{
				_model.Update(dripPackages);
			}
			if (subscriptions != null)
			{
				_model.Update(subscriptions);
			}
		}

		public IEnumerable<IDripPackage> DripPackages { get { return _model.DripPackages; } }
		public IEnumerable<ISubscription> Subscriptions { get { return _model.Subscriptions; } }

		/// <summary>
		/// Handlers are attached to the model itself, so removing one here removes it there; this
		/// class keeps no delegate list of its own.
		/// </summary>
		public event Action Updated
		{
			add 			{ _model.Updated += value; 			}
			remove 	{ _model.Updated -= value; 			}
		}

		public event Action<IEnumerable<IDripPackage>> DripPackagesAdded
		{
			add 			{ _model.DripPackagesAdded += value; 			}
			remove 	{ _model.DripPackagesAdded -= value; 			}
		}

		public event Action<IEnumerable<IDripPackage>> DripPackagesRemoved
		{
			add 			{ _model.DripPackagesRemoved += value; 			}
			remove 	{ _model.DripPackagesRemoved -= value; 			}
		}

		public event Action<IEnumerable<ISubscription>> SubscriptionsAdded
		{
			add 			{ _model.SubscriptionsAdded += value; 			}
			remove 	{ _model.SubscriptionsAdded -= value; 			}
		}

		public event Action<IEnumerable<ISubscription>> SubscriptionsRemoved
		{
			add 			{ _model.SubscriptionsRemoved += value; 			}
			remove 	{ _model.SubscriptionsRemoved -= value; 			}
		}

		public IPromise<IRecurringRewardsUpdatesData> Refresh(RefreshOption option = RefreshOption.All, bool includeRewards = true)
    {
      // RefreshOption.All, and any option not matched below, sends an empty type string; for
      // example, RefreshOption.Subscription sends 'subscription'.
      var type ="";

      switch (option)
      { 
        case RefreshOption.DripPackage:
          type = "drip_package";
          break;
        case RefreshOption.Subscription:
          type = "subscription";
          break;
        default:
          break;
      }

      // The promise comes straight from the backend call, and nothing here writes its result into
      // the model.
      return _atlas.RecurringRewardsUpdate(type, includeRewards);
    }
    void OnPlayerChanged(SelneTia.CyleBex.DataContracts.IPlayer player)
    {
      // Clears on every UserChanged event, whatever player is passed.
      _model.Clear();
    }
	}
}
