/*
 * A jackpot template whose Type is fixed to Single and which adds no fields.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotSingleTemplate : JackpotTemplate, IJackpotSingleTemplate
    {
        public JackpotSingleTemplate() : base(JackpotTemplateType.Single) { }
    }
}
