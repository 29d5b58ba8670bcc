/*
 * Reads a tip's name and description from the "name" and "desc" keys, both read without a presence
 * check.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Tip : ITip, IJSonReadable
    {
        public string Name { get; private set; }
        public string Description { get; private set; }

        public void Read(IJSonObject input)
        {
            Name = input["name"].StringValue;
            Description = input["desc"].StringValue;
        }
    }
}
