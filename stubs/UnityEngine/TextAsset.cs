// Stand-in for UnityEngine.TextAsset (Unity engine): the contents of a text or binary file loaded by Resources or from a bundle.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                bool bom = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(_bytes, 3, _bytes.Length - 3) : Encoding.UTF8.GetString(_bytes);
            }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
