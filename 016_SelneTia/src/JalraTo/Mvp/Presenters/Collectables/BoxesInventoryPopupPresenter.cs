/*
 * Presents an album's unopened-box inventory. The album arrives as the state's initialization
 * payload and is held in a bindable property. Once a non-null album is set, the presenter
 * subscribes to its UnopenedBoxesUpdated event and re-raises it as BoxCountsUpdated. Entering and
 * exiting the state log analytics with the album, and after entry the inventory tutorial is
 * dispatched until it has been seen. GetAllBoxes merges the album's tiers and counts into one
 * tier-to-count map for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
	public class BoxesInventoryPopupPresenter : BaseCollectablesPopupPresenter, IInitializeStateHandler<IAlbum>, 
		IEnterStateFinallyHandler
	{
		private readonly MutableBindableProperty<IAlbum> _album = new MutableBindableProperty<IAlbum>();
		
		public event Action BoxCountsUpdated;
		
		private IEnumerable<IBoxTierCount> BoxCounts
		{
			get { return _album.Value.UnopenedBoxes; }
		}
		
		private IEnumerable<IBoxTier> BoxTiers
		{
			get { return _album.Value.BoxTiers; }
		}

		public BindableProperty<IAlbum> Album
		{
			get { return _album; }
		}
		
		private ITutorialPayload TutorialPayload
		{
			get
			{
				// A new payload object is built on every read of this property.
				return new TutorialPayload(TutorialType.Inventory, true,
					TranslationKeys.COLLECTABLES_INVENTORY_TUTORIAL);
			}
		}

		public bool IsTutorialComplete
		{
			get { return CollectablesModel.IsTutorialSeen(TutorialType.Inventory); }
		}

		public void OnInitializeState(IAlbum payload)
		{
			_album.Value = payload;
		}
		
		public override void OnEnterState()
		{
			base.OnEnterState();
			AnalyticsModel.LogCollectablesInventoryOpened(Album.Value);
		}
		
		public override void OnExitState()
		{
			base.OnExitState();
			AnalyticsModel.LogCollectablesInventoryClosed(Album.Value);
		}

		private void Awake()
		{
			_album.AddListenerAndCallIt(OnAlbumSet);
		}
		
		/// <summary>
		/// A null album is ignored, so the subscription only happens once a real album value is
		/// present.
		/// </summary>
		private void OnAlbumSet(IAlbum album)
		{
			if (album != null)
			{
				Subscribe();
			}
		}
		
		protected void OnDestroy()
		{
			_album.OnChange -= OnAlbumSet;
			// Detaches only from the album held at destruction time.
			Unsubscribe();
		}
		
		private void Subscribe()
		{
			if (_album.Value != null)
			{
				_album.Value.UnopenedBoxesUpdated += OnBoxesUpdated;
			}
		}
		
		private void Unsubscribe()
		{
			if (_album.Value != null)
			{
				_album.Value.UnopenedBoxesUpdated -= OnBoxesUpdated;
			}
		}
		
		private void OnBoxesUpdated()
		{
			BoxCountsUpdated.Call();
		}

		public override void NavigateBack()
		{
			// The album is passed as the payload of the Back trigger.
			Dispatch(StateMachineEvents.Triggers.Back, _album.Value);
		}
		
		public void OnEnterStateFinally()
		{
			if (!IsTutorialComplete)
			{
				// Runs on every state entry until CollectablesModel reports the inventory tutorial
				// as seen.
				Dispatch(StateMachineEvents.Triggers.ToCollectablesTutorial, TutorialPayload);

			}
		}
		
		public int GetBoxCount(IBoxTier tier)
		{
			var boxCount = BoxCounts.FirstOrDefault(tierCount => tierCount.Id == tier.Id);

			// A tier with no entry in UnopenedBoxes counts as 0; for example, tier 3 with no
			// matching count returns 0.
			return boxCount != null ? boxCount.Count : 0;
		}
		
		private bool SelectLiveOpsCounts(IBoxTierCount boxTierTierCount)
		{
			// Keeps only live-ops tiers that hold boxes; First throws if a count's Id has no
			// matching tier.
			return boxTierTierCount.Count > 0
				&& BoxTiers.First(boxTier => boxTier.Id == boxTierTierCount.Id).IsLiveOps;
		}
		
		private IBoxTier GetBoxTier(int tierId)
		{
			return BoxTiers.First(tier => tier.Id == tierId);
		}
		
		private int BoxCountSelector(IBoxTier boxTier, IEnumerable<IBoxTierCount> boxCounts)
		{
			// Reads the BoxCounts property and returns 0 when the tier has no count entry.
			var boxCount = BoxCounts.FirstOrDefault(boxTierCount => boxTierCount.Id == boxTier.Id);
					
			return boxCount != null ? boxCount.Count : 0;
		}

		public IDictionary<IBoxTier, int> GetAllBoxes()
		{
			if (BoxTiers == null)
			{
				throw new ArgumentException("BoxTiers");
			}
			
			// Every non-live-ops tier is included, even with a zero count.
			var boxes = BoxTiers
				.Where(boxTier => boxTier.IsLiveOps == false)
				.ToDictionary(boxTier => boxTier, boxTier => BoxCountSelector(boxTier, BoxCounts));
			
			// Live-ops tiers are then added only when their count is above 0. For example, tiers
			// {1, 2 regular; 5 live-ops} with counts {1:3, 5:0} give {1:3, 2:0}, and 5:2 would add
			// 5:2. Dictionary.Add throws if the same live-ops Id appears twice.
			BoxCounts
				.Where(SelectLiveOpsCounts)
				.ForEach(boxTierCount => boxes.Add(GetBoxTier(boxTierCount.Id), boxTierCount.Count));

			return boxes;
		}
	}
}
