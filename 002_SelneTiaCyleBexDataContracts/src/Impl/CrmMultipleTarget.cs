/*
 * Reads a target that bundles several child targets, each built by CrmTargetFactory from its own
 * type. It also reads an instruction on which of the children to award.
 */
using System;
using System.Collections.Generic;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmMultipleTarget : CrmTarget, ICrmMultipleTarget
	{
		private const string TargetsKey = "targets";
		private const string TargetToAwardKey = "target_to_award";

		public IEnumerable<ICrmTarget> Targets { get; private set; }
		
		public AwardInstruction TargetToAward { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			// Targets stays null unless the targets key is present and holds an array. A child
			// without a type key is built as a blank target.
			if (input.Contains(TargetsKey) && input[TargetsKey].IsArray)
			{
				var targets = new List<ICrmTarget>();
				foreach (var target in input[TargetsKey].ArrayItems)
				{
					var crmTarget = CrmTargetFactory.Create(target.Contains(TypeKey) ? target[TypeKey].StringValue : "blank");
					crmTarget.Read(target);
					targets.Add(crmTarget);
				}
				Targets = targets;
			}
			if (input.Contains(TargetToAwardKey) && !input[TargetToAwardKey].IsNull)
			{
				// Only "all" and "user_choice" are recognised, and any other string gives Unknown.
				// A missing or null key leaves the enum default.
				switch (input[TargetToAwardKey].StringValue)
				{
					case "all":
						TargetToAward = AwardInstruction.All;
						break;
					case "user_choice":
						TargetToAward = AwardInstruction.UserChoice;
						break;
					default:
						TargetToAward = AwardInstruction.Unknown;
						break;
				}
			}
		}
	}
}
