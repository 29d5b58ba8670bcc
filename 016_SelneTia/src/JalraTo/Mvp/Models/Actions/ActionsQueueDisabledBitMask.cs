/*
 * Names GenericBitMask for ActionsQueueDisabledFlag. Its constructors pass nothing, one flag,
 * several flags or a bool initial value on to the base.
 */
using SelneTia.JalraTo.Core;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public class ActionsQueueDisabledBitMask : GenericBitMask<ActionsQueueDisabledFlag>
    {
        public ActionsQueueDisabledBitMask()
        {
        }

        public ActionsQueueDisabledBitMask(ActionsQueueDisabledFlag bit)
            : base(bit)
        {
        }

        public ActionsQueueDisabledBitMask(params ActionsQueueDisabledFlag[] bit)
            : base(bit)
        {
        }

        public ActionsQueueDisabledBitMask(bool initialValues) : base(initialValues)
        {
        }
    }
}
