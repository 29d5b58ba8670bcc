/*
 * A read-only pair of a text and a data object, both set once in the constructor. The data is
 * typed as object, so readers must cast it.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Messages
{
    public class Notification 
    {
        protected string _text;
        protected object _data;

        public Notification(string text,object data)
        {
            _text = text;
            _data = data; 
        }

        public string Text
        {
            get { return _text; }
        }

        public object Data
        {
            get { return _data; }
        }
        
    }


}
