/*
 * Puts a parameterless constructor behind a non-generic base: MakeType on
 * GenericSpecialization<TType> stores a new TType in Data, which stays null until then.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class GenericSpecialization
    {
        public object Data;
        public abstract void MakeType();
    }
    internal class GenericSpecialization<TType> : GenericSpecialization where TType : class, new()
    {
        public override void MakeType()
        {
            this.Data = new TType();
        }
    }
}
