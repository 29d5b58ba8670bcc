/*
 * A target with no fields of its own: it reads the shared ones and sets Type to RateUsCrmTarget.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmRateUsTarget : CrmTarget, ICrmRateUsTarget
	{		
		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.RateUsCrmTarget;
		}
	}
}
