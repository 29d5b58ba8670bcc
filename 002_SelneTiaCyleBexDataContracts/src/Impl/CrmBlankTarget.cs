/*
 * A target with no fields of its own: it reads the shared target fields and sets Type to
 * BlankCrmTarget.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmBlankTarget : CrmTarget, ICrmBlankTarget
	{
		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.BlankCrmTarget;
		}
	}
}
