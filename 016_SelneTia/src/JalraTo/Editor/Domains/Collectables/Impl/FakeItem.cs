using System;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Editor.Domains.Collectables.Impl
{
    class FakeItem : IItem
    {
        private int _id;
        private string _name;
        private string _description;
        private int _rarity;
        private ItemState _state;
        private bool _userHasItem;
        private bool _isShown;

        /// <summary>
        /// Id, Name, Description, UserHasItem and IsShown keep their defaults (0, null, false)
        /// until assigned. Callers that need them must set them after construction.
        /// </summary>
        public FakeItem(ItemState state, int rarity)
        {
            _state = state;
            _rarity = rarity;
        }

        public void Dispose()
        {

        }

        public event Action StatusUpdated;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int Rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }

        public ItemState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public bool UserHasItem
        {
            get { return _userHasItem; }
            set { _userHasItem = value; }
        }

        public bool IsShown
        {
            get { return _isShown; }
            set { _isShown = value; }
        }
    }
}
