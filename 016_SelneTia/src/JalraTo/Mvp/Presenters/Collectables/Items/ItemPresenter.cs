/*
 * Holds an IItem set through SetItem and exposes it read-only via Item. The value is null until
 * SetItem is called.
 */
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Items
{
	public class ItemPresenter : PresenterBehaviour
	{
		private IItem _item;
		
		public IItem Item
		{
			get { return _item; }
		}
		
		public void SetItem(IItem item)
		{
			_item = item;
		}
	}
}
