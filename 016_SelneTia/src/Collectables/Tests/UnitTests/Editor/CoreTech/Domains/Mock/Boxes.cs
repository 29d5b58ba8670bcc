using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
	/// <summary>
	/// This is read-only data object that contains the user's boxes count from the User Session.
	/// It maps box tier id to the count they have for them.
	/// </summary>
	public class Boxes : IBoxes
    {
        private readonly IEnumerable<IBoxTierConfiguration> _boxTiers;
        private readonly IDictionary<int, int> _unopenedBoxes;
		
		/// <summary>
		/// Both references are kept as given, not copied, so later changes to the dictionary show
		/// through UnopenedBoxes.
		/// </summary>
		public Boxes(IEnumerable<IBoxTierConfiguration> boxTiers, IDictionary<int, int> unopenedBoxes)
		{
			_boxTiers = boxTiers;
			_unopenedBoxes = unopenedBoxes;
		}
		
		public IEnumerable<IBoxTierConfiguration> BoxTiers						
		{ 
			get { return _boxTiers; } 
		}
		
		public IDictionary<int, int> UnopenedBoxes					
		{ 
			get { return _unopenedBoxes; } 
		}
    }
}
