/*
 * Names four overlay layers and orders them Screen, Popup, Message, Alert for the < and >
 * operators. Equality and hashing use only Name.
 */
using System;

namespace SelneTia.JalraTo.StateMachine.Impl
{
    [Serializable]
    public struct OverlayLayer
    {
        private OverlayLayer(string name)
        {
            Name = name;
        }

        public static OverlayLayer Screen = new OverlayLayer("Screen Overlay");
        public static OverlayLayer Popup = new OverlayLayer("PopUps Overlay");
        public static OverlayLayer Message = new OverlayLayer("Messages Overlay");
        public static OverlayLayer Alert = new OverlayLayer("Alerts Overlay");

        /// <summary>
        /// This initializer must stay below the four static fields, because static initializers run
        /// in text order and an earlier position would capture default layers with null names.
        /// </summary>
        private static OverlayLayer[] _layerOrder =
        {
            Screen,
            Popup,
            Message,
            Alert
        };

        public string Name;

        public static bool operator <(OverlayLayer x, OverlayLayer y)
        {
            // The rank is the position in _layerOrder, found by name equality. Popup < Alert is 1
            // < 3, so it is true. A layer matching none of the four gets -1 and ranks below
            // Screen.
            return Array.IndexOf(_layerOrder, x) < Array.IndexOf(_layerOrder, y);
        }

        public static bool operator >(OverlayLayer x, OverlayLayer y)
        {
            return Array.IndexOf(_layerOrder, x) > Array.IndexOf(_layerOrder, y);
        }

        public override bool Equals(object obj)
        {
            if (obj is OverlayLayer)
            {
                return Name.Equals(((OverlayLayer) obj).Name);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Uses string equality, so two default layers with null names compare equal here.
        /// </summary>
        public static bool operator ==(OverlayLayer x, OverlayLayer y)
        {
            return x.Name == y.Name;
        }

        public static bool operator !=(OverlayLayer x, OverlayLayer y)
        {
            return !(x == y);
        }
    }
}
