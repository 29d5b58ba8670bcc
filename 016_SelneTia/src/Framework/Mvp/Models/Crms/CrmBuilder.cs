/*
 * Fluent builder that holds three live-ops factories and uses them to turn one ICrmItem into a
 * Crm, CrmTile or CrmBanner. The WithFactory overload is chosen by argument type, and calling one
 * again replaces the factory set earlier. Every build calls all three factories, so all of them
 * must be set first.
 */
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.Factories;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.Crms
{
	public class CrmBuilder
	{
		ILiveOpsDisplayActionFactory<ICrmItem> _displayActionFactory;
		ILiveOpsMultiTargetActionFactory<ICrmItem> _targetActionFactory;
		ILiveOpsMultiEndLocationFactory<ICrmItem> _endLocationFactory;
		
		public CrmBuilder()
		{
		}

		public CrmBuilder WithFactory(ILiveOpsDisplayActionFactory<ICrmItem> displayActionFactory)
		{
			_displayActionFactory = displayActionFactory;
			return this;
		}

		public CrmBuilder WithFactory(ILiveOpsMultiTargetActionFactory<ICrmItem> targetActionFactory)
		{
			_targetActionFactory = targetActionFactory;
			return this;
		}

		public CrmBuilder WithFactory(ILiveOpsMultiEndLocationFactory<ICrmItem> endLocationFactory)
		{
			_endLocationFactory = endLocationFactory;
			return this;
		}

		/// <summary>
		/// Each build creates one display action plus collections of target actions and end
		/// locations. The three build methods differ only in the type they construct.
		/// </summary>
		public Crm BuildCrm(ICrmItem crm)
		{
			var displayAction = _displayActionFactory.Create(crm);
			var targetAction = _targetActionFactory.CreateMany(crm);
			var endLocation = _endLocationFactory.CreateMany(crm);

			return new Crm(crm, displayAction, targetAction, endLocation);
		}

		public CrmTile BuildCrmTile(ICrmItem crm)
		{
			var displayAction = _displayActionFactory.Create(crm);
			var targetAction = _targetActionFactory.CreateMany(crm);
			var endLocation = _endLocationFactory.CreateMany(crm);

			return new CrmTile(crm, displayAction, targetAction, endLocation);
		}

		public CrmBanner BuildCrmBanner(ICrmItem crm)
		{
			var displayAction = _displayActionFactory.Create(crm);
			var targetAction = _targetActionFactory.CreateMany(crm);
			var endLocation = _endLocationFactory.CreateMany(crm);

			return new CrmBanner(crm, displayAction, targetAction, endLocation);
		}
		
	}

}
