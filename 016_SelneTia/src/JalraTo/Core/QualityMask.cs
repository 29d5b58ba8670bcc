/*
 * A serializable BitMask over the QualityTypes detail levels, adding no members.
 */
using System;

namespace SelneTia.JalraTo.Core
{
	[Serializable]
	public class QualityMask : BitMask<QualityTypes>
	{
	}
}
