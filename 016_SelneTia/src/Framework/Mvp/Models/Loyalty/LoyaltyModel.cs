/*
 * Mirrors the loyalty store reader of this GameObject's LoyaltyComponent into three bindable
 * properties: the user's level progress, the bonus table and the level list. Handlers are attached
 * only while the component is enabled. Each reader event copies the reader's current data into the
 * matching properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.CyleBex.Integration.Loyalty;

namespace SelneTia.Framework.Mvp.Models.Loyalty
{
	[RequireComponent(typeof(LoyaltyComponent))]
	public class LoyaltyModel : ModelBehaviour, IModel
	{
		#region Fields
		private LoyaltyComponent _loyaltyComponent;
		private readonly MutableBindableProperty<ILoyaltyProgress> _userLevel = new MutableBindableProperty<ILoyaltyProgress>();
		private readonly MutableBindableProperty<IEnumerable<ILoyaltyBonus>> _bonusTable = new MutableBindableProperty<IEnumerable<ILoyaltyBonus>>();
		private readonly MutableBindableProperty<List<ILoyaltyLevel>> _loyaltyLevels = new MutableBindableProperty<List<ILoyaltyLevel>>(); 
		#endregion

		#region Properties
		protected LoyaltyComponent LoyaltyApi
		{
			get
			{
				if (_loyaltyComponent == null)
				{
					_loyaltyComponent = this.GetComponent<LoyaltyComponent>();
				}
				return _loyaltyComponent;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return LoyaltyApi.LoyaltyStoreReader.IsEnabled;
			}
		}

		public BindableProperty<ILoyaltyProgress> UserLevel
		{
			get
			{
				return _userLevel;
			}
		}

		public BindableProperty<IEnumerable<ILoyaltyBonus>> BonusTable
		{
			get
			{
				return _bonusTable;
			}
		}

		public BindableProperty<List<ILoyaltyLevel>> Levels
		{
			get
			{
				return _loyaltyLevels;
			}
		}
		#endregion

		#region UnityMonoBehaviour
		private void OnEnable()
		{
			// Paired with OnDisable, so a disabled model gets no updates and re-enabling does not
			// attach a handler twice.
			LoyaltyApi.LoyaltyStoreReader.LoyaltyLevelUpdated += OnLoyaltyLevelUpdated;
			LoyaltyApi.LoyaltyStoreReader.LoyaltyMetaDataUpdated += OnLoyaltyMetaDataUpdated;
		}

		private void OnDisable()
		{
			LoyaltyApi.LoyaltyStoreReader.LoyaltyLevelUpdated -= OnLoyaltyLevelUpdated;
			LoyaltyApi.LoyaltyStoreReader.LoyaltyMetaDataUpdated -= OnLoyaltyMetaDataUpdated;
		}
		#endregion

		private void OnLoyaltyLevelUpdated(ILoyaltyProgress progress)
		{
			// The event argument is ignored; the value is read from the reader instead.
			_userLevel.Value = LoyaltyApi.LoyaltyStoreReader.UserLevel;
		}

		private void OnLoyaltyMetaDataUpdated()
		{
			// Both collections are copied into new lists, so the bound values keep the elements
			// the reader held at this event.
			_bonusTable.Value = new List<ILoyaltyBonus>(LoyaltyApi.LoyaltyStoreReader.BonusTable);
			_loyaltyLevels.Value = new List<ILoyaltyLevel>(LoyaltyApi.LoyaltyStoreReader.Levels);
		}
	}
}
